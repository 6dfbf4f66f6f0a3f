/*
 * One requirement slot of an item trade. Setup binds it to a GameItem and a trade index,
 * CanRecieve accepts only a dragged inventory stack of that same item from storage 0, and
 * RecieveGameItem passes that stack's index to ItemsTradeModule.AddItemsFromPlayerInvetory.
 * Pressing the slot shows the item hint until the pointer is released.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SimpleUI.HintShower;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SimpleUI.Inventory.Trading
{
    public class CommonTradeElementWithCount : MonoBehaviour, IGameItemReciever,IPointerDownHandler,IPointerUpHandler
    {
        public Sprite SelectedBg;
        public Sprite UnselectedBg;

        public Image Icon;
        public Image BackGround;
        public TextMeshProUGUI Counter;
        private GameItem _currentItem;
        private GameItem _item;
        private int _tradeIndx;
        private bool _setuped;
        
        public bool CanRecieve(IGameItemReciever sender)
        {
            // Until Setup runs, or after Clear, every sender is rejected, so _item is never read
            // while unset.
            if (!_setuped)
                return false;
            var inventoryElement = sender as InventoryElement;
            var canRecieve = inventoryElement != null
                             && inventoryElement.StorageIndex == 0 &&
                             sender.Item.Id == _item.Id;
            return canRecieve;
        }

        public void RecieveGameItem(IGameItemReciever sender)
        {
            if (!CanRecieve(sender))
                return;

            // The trade index bound in Setup selects which trade receives the stack.
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ItemsTradeModule>()
                .AddItemsFromPlayerInvetory(_tradeIndx, ((InventoryElement)sender).IndexOfStack);
        }

        public UIGameItemTouchHandler GetTouchHandler()
        {
            return null;
        }

        public GameItem GetCurrentItem()
        {
            return _currentItem;
        }

        public void SetSelected(bool value)
        {
            
        }

        public void HideForDrag(bool val)
        {
            
        }

        public GameItem Item => GetCurrentItem();

        public void OnPointerDown(PointerEventData eventData)
        {
            HintView.ShowFor(_item,transform.position,0.6f);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            HintView.Hide();
        }

        public void Setup(GameItem get, int tradeIndx)
        {
            _tradeIndx = tradeIndx;
            _item = get;
            Icon.sprite = get.LoadIcon();
            _setuped = true;
        }

        public void Colorise(Color col)
        {
            // The passed colour is not used; highlighting is done by swapping the background to
            // SelectedBg.
            BackGround.sprite = SelectedBg;
        }

        public void UnColorise()
        {
            BackGround.sprite = UnselectedBg;
        }

        public void Clear()
        {
            // Clears only the flag; the icon and bound item stay as they were.
            _setuped = false;
        }
    }
}
