/*
 * Holds the player inventory as MessagePack-serializable state and defines two immutable event
 * structs carrying an item ID and a count, one for removals and one for additions.
 */
using ConcreteSharedLogic.src.Items;
using MessagePack;

namespace ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class PlayInventoryInfo
    {
        /// <summary>
        /// Serialized under integer key 0, so renumbering it would stop earlier serialized data
        /// from mapping onto this field.
        /// </summary>
        [Key(0)]
        public GameItemStorage Items;   
    }


    public struct PlayerInventoryItemRemovedEvent
    {
        public PlayerInventoryItemRemovedEvent(string id, int count)
        {
            ID = id;
            Count = count;
        }

        public string ID
        {
            get;
            private set;
        }

        public int Count
        {
            get;
            private set;
        }
    }

    public struct PlayerInventoryItemAddEvent
    {
        public PlayerInventoryItemAddEvent(string id, int count)
        {
            ID = id;
            Count = count;
        }

        public string ID
        {
            get;
            private set;
        }

        public int Count
        {
            get;
            private set;
        }
    }
}
