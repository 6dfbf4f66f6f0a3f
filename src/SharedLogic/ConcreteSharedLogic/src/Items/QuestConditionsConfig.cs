/*
 * Row from the QUESTCONDITIONS page. Nothing here keeps QuestId unique across rows, and ItemIds
 * holds an array of strings for each row.
 */
using ExportLib;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("QUESTCONDITIONS")]
    public class QuestConditionsConfig
    {
        public string QuestId;
        public string ActionString;
        public string ActionType;
        public string[] ItemIds;
        public string IconId;
        public int Counter;
        public string ConditionInfo;
        public string ConditionHelpInfo;
    }
}
