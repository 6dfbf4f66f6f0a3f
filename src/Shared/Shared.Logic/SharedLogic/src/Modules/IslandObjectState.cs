/*
 * MessagePack-serializable island state: per-island entries and timestamps keyed by string, the
 * current island, a first-exit flag and a record of where the player died.
 */
using System.Collections.Generic;
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class IslandObjectState
    {
        /// <summary>
        /// Integer keys fix each field's serialized position, so renumbering them breaks previously
        /// stored data.
        /// </summary>
        [Key(0)] 
        public Dictionary<string, IslandState> Info;
        [Key(1)] 
        public Dictionary<string, long> TimeStamps;
        [Key(2)]
        public string CurrentIsland;
        [Key(3)]
        public PlayerDieInfo DieInfo;
        [Key(4)]
        public bool FirstIslandExited;
    }

    [MessagePackObject]
    public class PlayerDieInfo
    {
        [Key(0)]
        public string IslandName;
        [Key(1)]
        public SharedVector3 DieCoords;
        [Key(2)]
        public int InventoryId;
        [Key(3)]
        public long TimeStamp;
        [Key(4)] 
        public bool NotFinished;
    }
}
