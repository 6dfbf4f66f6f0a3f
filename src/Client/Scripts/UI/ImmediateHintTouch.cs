using UnityEngine;
using UnityEngine.EventSystems;
using ConcreteSharedLogic.src.Items;

namespace SimpleUI.HintShower
{
    /// <summary>
    /// The script for putting on any object for the display of hint right now.
    /// </summary>
    public class ImmediateHintTouch : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        // ----------------------------------
        // Class members

        GameItem _item; // Item in stack
        float _backgroundAlpha = 0.6f;

        // ----------------------------------

        // Assigning a stack
        public void Setup(GameItem item, float backgroundAlpha = 0.6f)
        {
            // Setup must run before any press. Until an item is set, presses show nothing.
            _item = item;
            _backgroundAlpha = backgroundAlpha;
        }

        // Click on the item
        public void OnPointerDown(PointerEventData eventData)
        {
            if (_item != null)
            {
                // The hint is placed from this object's transform position, not from the touch
                // point.
                HintView.ShowFor(_item, transform.position, _backgroundAlpha);
            }
        }

        // Release item
        public void OnPointerUp(PointerEventData eventData)
        {
            // Every release hides the hint, even when no hint was shown on the press.
            HintView.Hide();
        }
    }
}
