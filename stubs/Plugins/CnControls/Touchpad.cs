// Stand-in for the CN Controls plug-in: CnControls.Touchpad, an on-screen area whose drag sets its two axes
// (the drag's movement of the frame; nothing when the finger rests or is lifted).
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    public class Touchpad : MonoBehaviour, IDragHandler, IPointerUpHandler
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";

        private VirtualAxis _horizontalAxis;
        private VirtualAxis _verticalAxis;
        private int _lastDragFrame;

        private void OnEnable()
        {
            _horizontalAxis = new VirtualAxis(HorizontalAxisName);
            _verticalAxis = new VirtualAxis(VerticalAxisName);
            CnInputManager.RegisterVirtualAxis(_horizontalAxis);
            CnInputManager.RegisterVirtualAxis(_verticalAxis);
        }

        private void OnDisable()
        {
            CnInputManager.UnregisterVirtualAxis(_horizontalAxis);
            CnInputManager.UnregisterVirtualAxis(_verticalAxis);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _lastDragFrame = Time.frameCount;
            _horizontalAxis.Value = eventData.delta.x;
            _verticalAxis.Value = eventData.delta.y;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _horizontalAxis.Value = 0f;
            _verticalAxis.Value = 0f;
        }

        private void LateUpdate()
        {
            if (_lastDragFrame < Time.frameCount)
            {
                _horizontalAxis.Value = 0f;
                _verticalAxis.Value = 0f;
            }
        }
    }
}
