/*
 * One reward cell showing an item's icon and count. Pressing it shows the item's hint at the
 * cell's position, and releasing hides the hint.
 */
using ConcreteSharedLogic.src.Items;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SimpleUI.Reward
{
    public class RewardItemVsCount : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private TextMeshProUGUI _count;

        private GameItem _currItem;
        
        public void Setup(GameItem item, int count)
        {
            _currItem = item;
            _icon.sprite = item.LoadIcon();
            _count.text = count.ToString();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Guards presses that happen before Setup has run; Setup itself needs a non-null item
            // because it loads the icon from it.
            if (_currItem != null)
            {
                HintShower.HintView.ShowFor(_currItem, transform.position);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // The hint is hidden on every release, whether or not one was shown.
            HintShower.HintView.Hide();
        }
    }
}
