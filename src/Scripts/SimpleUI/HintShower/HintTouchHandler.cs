/*
 * Shows an item hint on press-and-hold. A pointer down starts timing, and after 0.3 s held,
 * HintView opens at the press position with 0.6 as its last argument. Releasing the pointer or
 * leaving the element hides the hint.
 */
using ConcreteSharedLogic.src.Items;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SimpleUI.HintShower
{
    public class HintTouchHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        private GameItem _item;

        private bool _isDown;
        private Vector2 _positionDown;
        private float _timeDown;
        
        public void Setup(GameItem item)
        {
            _item = item;
        }
        
        public void OnPointerDown(PointerEventData eventData)
        {
            _isDown = true;
            _positionDown = eventData.position;
            _timeDown = 0f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _isDown = false;
            HintView.Hide();
        }

        private void Update()
        {
            // Without an item from Setup, presses are ignored.
            if (_item == null || !_isDown)
                return;

            _timeDown += Time.deltaTime;

            if (_timeDown >= 0.3f)
            {
                HintView.ShowFor(_item, _positionDown, 0.6f);
                _timeDown = 0f;
                // Clearing _isDown makes the hint show only once per press.
                _isDown = false;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isDown = false;
            HintView.Hide();
        }
    }
}
