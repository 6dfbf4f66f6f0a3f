/*
 * Records per-quest state serialized by MessagePack: an integer quest ID, five status flags and a
 * dictionary of integer start counters.
 */
using MessagePack;
using static ConcreteSharedLogic.Modules.QuestModule;
using System.Collections.Generic;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class QuestContainerObj
    {
        /// <summary>
        /// Keys 0 through 6 fix the serialized layout, so any new field needs a new key.
        /// </summary>
        [Key(0)]
        public int QuestId;

        [Key(1)]
        public bool IsCompleted;

        [Key(2)]
        public bool IsRewardTaken;

        [Key(3)]
        public bool IsTracked;

        [Key(4)]
        public bool IsTaken;

        [Key(5)]
        public bool IsSeen;

        [Key(6)]
        public Dictionary<int, int> StartCounters;
    }
}
