using SimpleUI.Inventory;
using UnityEngine;

namespace Core.Interactions.Concrete
{
    // The trader of the trader's island: the player who comes up to him sees his trade beside the inventory.
    public class TraderInteraction : AbstractInteraction
    {
        public override void Run(GameObject interactor)
        {
            SingletonMonoBehaviour<global::SimpleUI.SimpleUI>.Instance.GetOrCreate<InventoryView>().ShowWithTrader();
        }
    }
}
