/*
 * MessagePack-serializable state for generated islands, held in an int-keyed dictionary, plus two
 * event structs that each carry only an island name.
 */
using System.Collections.Generic;
using MessagePack;

namespace ConcreteSharedLogic.Modules
{
    [MessagePackObject]
    public class RandomGenIsland
    {
        /// <summary>
        /// The Key numbers fix each field's position in the serialized array, so renumbering or
        /// reusing them breaks reading state that was already saved.
        /// </summary>
        [Key(0)]
        public string Name;

        [Key(1)]
        public int LifeTime;

        [Key(2)]
        public long StartTime;

        [Key(3)]
        public bool IsActive;

        [Key(4)]
        public long RefreshTimer;

        [Key(5)]
        public bool ForceDeactivate;
    }

    [MessagePackObject]
    public class RandomIslands
    {
        [Key(0)]
        public Dictionary<int, RandomGenIsland> AllRandomIslands;
    }

    public struct IslandShowEvent
    {
        /// <summary>
        /// The setter is private, so only the constructor sets the name; a default-constructed
        /// event has a null name.
        /// </summary>
        public string IslandName { get; private set; }

        public IslandShowEvent(string island)
        { IslandName = island; }
    }

    public struct IslandDeactivateEvent
    {
        public string IslandName { get; private set; }

        public IslandDeactivateEvent(string island)
        { IslandName = island; }
    }
}
