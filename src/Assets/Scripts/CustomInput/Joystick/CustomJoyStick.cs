/*
 * A floating on-screen joystick that turns drags into two CustomAxis values in the range -1 to 1.
 * Awake places the base and stick at the start position of the selected JoystickType and registers
 * new axes under the inspector names in CustomAxis.AllAxis. A press moves the base and stick under
 * the finger, and drags move only the stick within a radius scaled by the canvas. Release, disable
 * or the loss of all touches snap both back and zero the axes.
 */
using System;
using SimpleUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomInput
{
    public class CustomJoyStick : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Preset layouts; _actualType indexes this array, so it must hold at least one entry.
        /// </summary>
        [SerializeField] private JoystickType[] _joystickType;
        private int _actualType;
        [SerializeField] private RectTransform _joystickBase;
        [SerializeField] private RectTransform _stick;
        [SerializeField] private string _vertAxisName;
        [SerializeField] private string _horAxisName;
        private Camera _currentEventCamera;
        private CustomAxis _vertAxis;
        private CustomAxis _horAxis;
        private bool _isPressed;

        [SerializeField] private float _movementRange = 80;

        [Serializable]
        private class JoystickType
        {
            public string Name;
            public bool HideOnRelease;
            public Vector3 StartPos;
        }

        /// <summary>
        /// Switches to another preset by index and reruns Awake, which also creates new axis
        /// objects and registers them under the same names.
        /// </summary>
        public void SetNewType(int type)
        {
            _actualType = type;
            Awake();
        }

        private void Awake()
        {
            _stick.localPosition = _joystickType[_actualType].StartPos;
            _joystickBase.localPosition = _joystickType[_actualType].StartPos;

            _vertAxis = new CustomAxis(_vertAxisName);
            _horAxis = new CustomAxis(_horAxisName);

            CustomAxis.AllAxis[_vertAxisName] = _vertAxis;
            CustomAxis.AllAxis[_horAxisName] = _horAxis;

            // Presets that hide on release start hidden and appear only on the first press.
            Show(!_joystickType[_actualType].HideOnRelease);
        }

        private void OnDisable()
        {
            ForceUp();
        }

        private void Show(bool state)
        {
            _joystickBase.gameObject.SetActive(state);
            _stick.gameObject.SetActive(state);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _currentEventCamera = eventData.pressEventCamera;

            Vector3 touchWorldPos = _joystickType[_actualType].StartPos;

            // Converts the screen touch to a world point on the stick's plane, so the joystick
            // centre follows wherever the press lands.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_stick, eventData.position, _currentEventCamera, out touchWorldPos);

            _stick.position = touchWorldPos;
            _joystickBase.position = touchWorldPos;

            if (_joystickType[_actualType].HideOnRelease)
            {
                Show(true);
            }

            _isPressed = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            _currentEventCamera = eventData.pressEventCamera;
            var touchWorldPos = _joystickType[_actualType].StartPos;

            RectTransformUtility.ScreenPointToWorldPointInRectangle(_stick, eventData.position, _currentEventCamera, out touchWorldPos);

            // The offset and its length are measured in world units from the base centre.
            var newTouchOffset = touchWorldPos - _joystickBase.position;
            var mag = newTouchOffset.magnitude;
            var normalized = newTouchOffset.normalized;

            var scaleFactor = SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.GetCanvas().scaleFactor;

            // The radius scales with the canvas: a range of 80 and a scaleFactor of 1.5 give a
            // limit of 120.
            mag = Mathf.Clamp(mag, 0, _movementRange * scaleFactor);

            _stick.position = _joystickBase.position + normalized * mag;

            var newPos = _stick.position - _joystickBase.position;

            // Dividing by the same radius maps the stick offset into -1..1: with radius 120, an
            // offset of (60, -120) gives horizontal 0.5 and vertical -1.
            _vertAxis.Value = Mathf.Clamp(newPos.y * (1 / (_movementRange * scaleFactor)), -1, 1);
            _horAxis.Value = Mathf.Clamp(newPos.x * (1 / (_movementRange * scaleFactor)), -1, 1);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ForceUp();
        }

        private void Update()
        {
            // Catches releases that never reached OnPointerUp: once pressed, the first frame with
            // no touches resets the joystick.
            if (_isPressed && Input.touchCount == 0)
            {
                ForceUp();
                _isPressed = false;
            }
        }

        private void ForceUp()
        {
            _joystickBase.localPosition = _joystickType[_actualType].StartPos;
            _stick.localPosition = _joystickType[_actualType].StartPos;
            _vertAxis.Value = 0;
            _horAxis.Value = 0;

            if (_joystickType[_actualType].HideOnRelease)
            {
                Show(false);
            }
        }
    }
}
