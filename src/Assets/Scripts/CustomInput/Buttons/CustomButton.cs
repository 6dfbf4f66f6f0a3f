/*
 * An on-screen button that records press and release frames from UI pointer events or from direct
 * Press/Release calls. It registers itself in AllButtons1 under its inspector name, so other
 * scripts can poll it the way they poll Unity input buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CustomInput
{
    public class CustomButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public static Dictionary<string, CustomButton> AllButtons1 = new Dictionary<string, CustomButton>();
        [SerializeField] private string _name;

        private bool _isPressed;
        private int _lastPressedFrame = -1;
        private int _lastReleasedFrame = -1;

        private void Awake()
        {
            // A later button with the same _name replaces the earlier entry.
            AllButtons1[_name] = this;
        }

        private void OnDisable()
        {
            SetDefault();
        }

        public bool GetButtonDown()
        {
            return _lastPressedFrame != -1 && (_lastPressedFrame - Time.frameCount) == -1;
        }

        public bool GetButton()
        {
            return _isPressed;
        }

        public bool GetButtonUp()
        {
            return _lastReleasedFrame != -1 && _lastReleasedFrame == Time.frameCount - 1;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Press();
        }

        public void Press()
        {
            _isPressed = true;
            _lastPressedFrame = Time.frameCount;
        }

        public void Release()
        {
            _isPressed = false;
            _lastReleasedFrame = Time.frameCount;
        }

        public void SetDefault()
        {
            _isPressed = false;

            _lastReleasedFrame = -1;
        }
    }
}
