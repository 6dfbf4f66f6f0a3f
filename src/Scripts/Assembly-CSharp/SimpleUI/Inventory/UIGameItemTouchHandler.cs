using UnityEngine;
using UnityEngine.EventSystems;

namespace SimpleUI.Inventory
{
    // Hands the taps on an item of the inventory screen to the screen: the first tap picks an item up, the next puts it down.
    public class UIGameItemTouchHandler : MonoBehaviour, IPointerClickHandler
    {
        private IGameItemReciever _reciever;
        private InventoryView _view;

        public void Setup(IGameItemReciever reciever, InventoryView view)
        {
            _reciever = reciever;
            _view = view;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A receiver that the screen did not set up (a trade requirement) is found on this object.
            if (_reciever == null)
            {
                _reciever = GetComponent<IGameItemReciever>();
                _view = GetComponentInParent<InventoryView>();
            }

            if (_view != null && _reciever != null)
            {
                _view.Touch(_reciever);
            }
        }
    }
}
