using ConcreteSharedLogic.src.Items;

namespace SimpleUI.Inventory
{
    // A place on the inventory screen that holds or takes a game item: a stack of a storage, a trade requirement.
    public interface IGameItemReciever
    {
        GameItem Item { get; }

        bool CanRecieve(IGameItemReciever sender);

        void RecieveGameItem(IGameItemReciever sender);

        void SetSelected(bool value);
    }
}
