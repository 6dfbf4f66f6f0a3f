/*
 * Carries one quest and a title localization key as a quest-completed notification. Both values
 * are set only by the constructor, and null is passed for the base's other two arguments.
 */
using static ConcreteSharedLogic.Modules.QuestModule;
using UI;

namespace UI
{
    public class NotifSettingsHIDQuest : NotifSettings
    {
        public NotifSettingsHIDQuest(Quest quest, string titleLocalizationKey) : base(null, null, NotifType.QuestCompleted)
        {
            Quest = quest;
            TitleLocalizationKey = titleLocalizationKey;
        }

        public Quest Quest { get; private set; }
        public string TitleLocalizationKey {get; private set; }
    }

}
