/*
 * Each element holds only a storage and stack index set in Setup, and reads its stack from the
 * StoragesModule on every access, so Item and Redraw show the module's current state. The
 * inventory screen passes taps here; placing an item checks equipment slots, then swaps the two
 * stacks in the module.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UI.Data;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Inventory
{
    // One stack of a storage on the inventory screen; an item put on it swaps places with what it holds.
    [RequireComponent(typeof(UIGameItemTouchHandler))]
    public class InventoryElement : MonoBehaviour, IGameItemReciever
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _count;
        [SerializeField] private GameObject _selection;

        public int StorageIndex { get; private set; }

        public int IndexOfStack { get; private set; }

        public GameItem Item
        {
            get
            {
                GameItemsStack stack = GetStack();
                // An empty stack reads as no item, so the screen cannot select or move it.
                return stack.IsEmpty() ? null : stack.Item;
            }
        }

        private static StoragesModule Storages
        {
            get { return UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>(); }
        }

        public void Setup(int storageIndex, int indexOfStack, InventoryView view)
        {
            StorageIndex = storageIndex;
            IndexOfStack = indexOfStack;
            GetComponent<UIGameItemTouchHandler>().Setup(this, view);
            SetSelected(false);
            Redraw();
        }

        public void Redraw()
        {
            GameItemsStack stack = GetStack();
            _icon.gameObject.SetActive(!stack.IsEmpty());
            // A count is shown only above 1; a single item shows just its icon.
            _count.gameObject.SetActive(!stack.IsEmpty() && stack.Count > 1);
            if (!stack.IsEmpty())
            {
                _icon.sprite = stack.Item.LoadIcon();
                _count.text = IntToStringCacher.GetString(stack.Count);
            }
        }

        public bool CanRecieve(IGameItemReciever sender)
        {
            InventoryElement element = sender as InventoryElement;
            if (element == null || element == this || element.Item == null)
            {
                return false;
            }

            // Into equipment, only an item whose slot matches this stack: stack 2 takes an item
            // only when SlotFor gives 2.
            if (StorageIndex == InventoryStorage.EquipmentId && EquipmentModule.SlotFor(element.Item) != IndexOfStack)
            {
                return false;
            }

            // Taking from equipment swaps this stack's item into that slot, so that item must fit
            // the slot too; an empty stack here always fits.
            return element.StorageIndex != InventoryStorage.EquipmentId || Item == null || EquipmentModule.SlotFor(Item) == element.IndexOfStack;
        }

        public void RecieveGameItem(IGameItemReciever sender)
        {
            if (!CanRecieve(sender))
            {
                return;
            }

            InventoryElement element = (InventoryElement)sender;
            Storages.Swap(element.StorageIndex, StorageIndex, element.IndexOfStack, IndexOfStack);
        }

        public void SetSelected(bool value)
        {
            _selection.SetActive(value);
        }

        private GameItemsStack GetStack()
        {
            // IndexOfStack must be within the storage's list, or this throws.
            return Storages.GetAllElements(StorageIndex)[IndexOfStack];
        }
    }
}
