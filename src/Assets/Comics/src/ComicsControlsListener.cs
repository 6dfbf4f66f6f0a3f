/*
 * Detects horizontal mouse swipes and reports them through OnActionUsed. Update calls MouseSwipe
 * every frame. MouseSwipe records the point where the left button went down and tracks the current
 * point while it is held. Once the two points are more than _swipeDelta apart, it fires at most
 * one event for that press. Releasing the button rearms detection for the next press.
 */
using System;
using UnityEngine;

namespace GameUI.Comics
{
    public class ComicsControlsListener : MonoBehaviour
    {
        private float _axisVal = 0;

        private Vector3 _initialPoint = default(Vector3);
        private Vector3 _currentPoint = default(Vector3);
        private bool _actionComplete = false;

        [SerializeField]
        private Camera _castCamera;
        [SerializeField]
        private float _swipeDelta;

        public event Action<ControlActionType> OnActionUsed;
        public enum ControlActionType
        {
            SwipeLeft = 0,
            SwipeRight = 1
        }

        private void Update()
        {
            MouseSwipe();
        }

        private void MouseSwipe()
        {
            if (Input.GetMouseButtonDown(0))
            {
                _initialPoint = GetPosition(Input.mousePosition);
            }
            if (Input.GetMouseButton(0))
            {
                _currentPoint = GetPosition(Input.mousePosition);

                // _actionComplete latches on the first frame that passes the threshold, so a long
                // drag yields a single check rather than one per frame.
                if (GetDistance() > _swipeDelta && !_actionComplete)
                {
                    var result = _initialPoint - _currentPoint;

                    // Only mostly horizontal drags fire, and comparing squares avoids Abs.
                    // Example: start (100,0) and current (20,10) give result (80,-10); 6400 > 100
                    // and x > 0, so the drag moved left and SwipeLeft is raised. Dragging right
                    // makes x negative and raises SwipeRight.
                    if (result.x * result.x > result.y * result.y)
                    {
                        if (result.x < 0)
                        {
                            RaiseOnActionUsed(ControlActionType.SwipeRight);
                        }
                        if (result.x > 0)
                        {
                            RaiseOnActionUsed(ControlActionType.SwipeLeft);
                        }
                    }

                    // This is set outside the horizontal test, so a mostly vertical drag also uses
                    // up the press without raising any event.
                    _actionComplete = true;

                }
            }

            // Clearing the latch on release lets the next press produce a new swipe.
            if (Input.GetMouseButtonUp(0))
            {
                _actionComplete = false;
            }
        }

        /// <summary>
        /// Both the start point and the current point go through this same conversion, so distance
        /// and direction are compared in one space.
        /// </summary>
        private Vector3 GetPosition(Vector3 input)
        {
            return _castCamera.WorldToScreenPoint(input);
        }

        private float GetDistance()
        {
            return (_initialPoint - _currentPoint).magnitude;
        }

        private void RaiseOnActionUsed(ControlActionType actionType)
        {
            if (OnActionUsed != null)
            {
                OnActionUsed(actionType);
            }
        }
    }
}
