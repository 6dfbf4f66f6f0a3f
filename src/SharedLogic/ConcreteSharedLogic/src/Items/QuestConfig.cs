/*
 * Localizable quest row from the QUESTS page that holds reward, start and dialogue settings.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("QUESTS")]
    public class QuestConfig : Localizable
    {
        public bool FromStart;
        public string QuestIconName;
        /// <summary>
        /// Marked NewIfEmpty for the empty-cell case. Its entries map a string key to an int.
        /// </summary>
        [NewIfEmpty]
        public Dictionary<string, int> QuestRewardItem; 
        public int QuestRewardExp;
        public int QuestRewardMoney;
        public bool AutoReward;
        public string[] QuestDialogueStart;
        public string[] QuestDialogueEnd;
    }
}
