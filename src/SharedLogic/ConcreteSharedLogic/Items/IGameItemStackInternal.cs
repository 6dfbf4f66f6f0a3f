/*
 * Declares the mutating operations on an item stack: push, remove, clear and set.
 */
namespace SharedLogic.ConcreteSharedLogic.Items
{
    public interface IGameItemStackInternal
    {
        bool Push(bool collected);

        void RemoveOne();

        void RemoveCount(byte count);

        void Clear();

        void Set(string itemId, int count, byte collectedCount, float durability);
    }
}
