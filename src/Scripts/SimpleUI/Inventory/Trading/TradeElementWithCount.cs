/*
 * One requirement slot of the island trade. SetItem binds the required GameItem and its icon,
 * CanRecieve accepts only a dragged stack of that item from inventory storage 0, and
 * RecieveGameItem hands the stack index to TradeIslandModule.AddItemsFromPlayerStorage. Pressing
 * the slot shows the item hint until the pointer is released.
 */
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.HintShower;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SimpleUI.Inventory.Trading
{
    public class TradeElementWithCount : MonoBehaviour, IGameItemReciever, IPointerDownHandler,IPointerUpHandler
    {
        public Image Icon;
        public Image BackGround;
        public Sprite SelectedSprite;
        public Sprite UnselectedSprite;
        public TextMeshProUGUI Counter;
        private GameItem _currentItem;
        private GameItem _item;
    
        public bool CanRecieve(IGameItemReciever sender)
        {
            // There is no setup flag here, so SetItem must run before a matching inventory sender
            // arrives, because _item.Id is read once the first two checks pass.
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

            // Only the stack index is passed; TradeIslandModule takes no trade index here.
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<TradeIslandModule>().AddItemsFromPlayerStorage(((InventoryElement)sender).IndexOfStack);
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

        public void SetItem(GameItem get)
        {
            _item = get;
            Icon.sprite = get.LoadIcon();
        }

        public void Colorise(Color col)
        {
            // The colour argument is not used; the background sprite swap is the highlight.
            BackGround.sprite = SelectedSprite;
        }

        public void UnColorise()
        {
            BackGround.sprite = UnselectedSprite;
        }
    }
}
