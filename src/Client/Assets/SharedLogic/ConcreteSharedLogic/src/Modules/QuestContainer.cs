/*
 * Keeps the list of quest records as MessagePack state and defines three immutable event structs:
 * one for a quest parameter change, carrying its type, a string quest ID and a boolean state, and
 * two that each wrap a Quest.
 */
using MessagePack;
using static ConcreteSharedLogic.Modules.QuestModule;
using System.Collections.Generic;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class QuestContainer
    {
        /// <summary>
        /// Serialized under key 0; each element is a QuestContainerObj carrying its own per-quest
        /// flags and counters.
        /// </summary>
        [Key(0)]
        public List<QuestContainerObj> AllQuests;
    }

    public struct ParameterQuestUpdatedEvent
    {
        public ParameterQuestUpdatedEvent(QuestParameterType questParameterType, string questID, bool stateValue)
        {
            QuestParameterType = questParameterType;
            QuestID = questID;
            StateValue = stateValue;
        }

        public QuestParameterType QuestParameterType { get; private set; }
        public string QuestID { get; private set; }
        public bool StateValue { get; private set; }
    }

    public struct QuestTakedEvent
    {
        public QuestTakedEvent(Quest quest)
        {
            Quest = quest;
        }

        public Quest Quest { get; private set; }
    }

    public struct QuestRewardTakenEvent
    {
        public QuestRewardTakenEvent(Quest quest)
        {
            Quest = quest;
        }

        public Quest Quest { get; private set; }
    }
}
