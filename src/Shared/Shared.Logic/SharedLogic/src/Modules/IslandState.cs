/*
 * Serializable per-scene record: the map hash it belongs to and its objects by id.
 */
using System.Collections.Generic;
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class IslandState
    {
        [Key(0)]
        public int MapHash;
        [Key(1)]
        public Dictionary<int, IslandObject> Objects;
    }
}
