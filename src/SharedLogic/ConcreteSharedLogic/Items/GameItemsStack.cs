/*
 * One item slot serialized with MessagePack: the item stored as its id hash, plus a count, a
 * collected count and a durability. The slot is empty when the hash is 0 or the count is 0.
 * Mutations are explicit implementations of IGameItemStackInternal, so they can only be reached
 * through that interface.
 */
using ConcreteSharedLogic.src.Items;
using MessagePack;
using SharedLogic.Extensions;

namespace SharedLogic.ConcreteSharedLogic.Items
{
    [MessagePackObject]
    public class GameItemsStack : IGameItemStackInternal
    {
        [Key(0)]
        public int ItemHash;
        [Key(1)]
        public byte Count;
        [Key(2)]
        public byte CollectedCount;
        [Key(3)]
        public float Durability;

        [IgnoreMember]
        public string ItemId
        {
            get
            {
                string id;
                // Null for hash 0, or for a hash missing from the definitions map.
                return ItemHash != 0 && Definitions.ItemsHashMap.TryGetValue(ItemHash, out id) ? id : null;
            }
        }

        [IgnoreMember]
        public GameItem Item
        {
            get { return IsEmpty() ? null : Definitions.TryGet<GameItem>(ItemId); }
        }

        public bool IsEmpty()
        {
            return ItemHash == 0 || Count == 0;
        }

        bool IGameItemStackInternal.Push(bool collected)
        {
            // An empty stack cannot be pushed onto; it must be set first.
            if (IsEmpty() || Count >= Item.StackSize)
            {
                return false;
            }

            Count++;
            if (collected)
            {
                CollectedCount++;
            }

            return true;
        }

        void IGameItemStackInternal.RemoveOne()
        {
            ((IGameItemStackInternal)this).RemoveCount(1);
        }

        void IGameItemStackInternal.RemoveCount(byte count)
        {
            // Clamps at zero and keeps CollectedCount within Count. Example: count 5 and collected
            // 4, minus 3, give 2 and 2.
            Count = count >= Count ? (byte)0 : (byte)(Count - count);
            if (CollectedCount > Count)
            {
                CollectedCount = Count;
            }
        }

        void IGameItemStackInternal.Clear()
        {
            ItemHash = 0;
            Count = 0;
            CollectedCount = 0;
            Durability = 0;
        }

        void IGameItemStackInternal.Set(string itemId, int count, byte collectedCount, float durability)
        {
            // A missing id, or a count of zero or less, yields a fully empty stack. Count is cast
            // to byte, so callers keep it at most 255.
            ItemHash = string.IsNullOrEmpty(itemId) || count <= 0 ? 0 : itemId.ComputeHash();
            Count = ItemHash == 0 ? (byte)0 : (byte)count;
            CollectedCount = collectedCount > Count ? Count : collectedCount;
            Durability = ItemHash == 0 ? 0 : durability;
        }
    }
}
