// Stand-in for the Unity engine: UnityEngine.Input. No keyboard, mouse or axes: axes are 0 and no key or button
// is pressed. A plain touch screen of Screen.width x Screen.height: a caller puts a finger down on it, moves it and
// lifts it, and each frame reports the finger's touch as Unity does (Began, then Moved by its deltaPosition or
// Stationary, then Ended for one frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private sealed class Finger
        {
            public int Id;
            public Vector2 Position;
            public Vector2 Delta;
            public bool Began;
            public bool Lifted;
            public bool Ended;
        }

        private static readonly List<Finger> _fingers = new List<Finger>();
        private static Touch[] _touches = new Touch[0];
        private static int _nextFingerId;

        public static int touchCount { get { return _touches.Length; } }
        public static bool anyKey { get { return false; } }
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        public static bool GetButton(string buttonName)
        {
            return false;
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return _touches[index];
        }

        // A finger touches the screen at that point (pixels from the bottom left); its touch begins next frame.
        // Off the screen it makes no touch.
        public static int PutFingerDown(Vector2 position)
        {
            if (position.x >= 0f && position.x < Screen.width && position.y >= 0f && position.y < Screen.height)
            {
                _fingers.Add(new Finger { Id = _nextFingerId, Position = position });
            }
            return _nextFingerId++;
        }

        // The finger slides to that point: next frame its touch has moved by the difference.
        public static void MoveFinger(int fingerId, Vector2 position)
        {
            Finger finger = _fingers.Find(f => f.Id == fingerId);
            if (finger != null)
            {
                finger.Delta += position - finger.Position;
                finger.Position = position;
            }
        }

        // The finger leaves the screen: its touch ends next frame.
        public static void LiftFinger(int fingerId)
        {
            Finger finger = _fingers.Find(f => f.Id == fingerId);
            if (finger != null)
            {
                finger.Lifted = true;
            }
        }

        // The touches of the new frame.
        internal static void NextFrame()
        {
            _fingers.RemoveAll(f => f.Ended);
            List<Touch> touches = new List<Touch>();
            foreach (Finger finger in _fingers)
            {
                TouchPhase phase = !finger.Began ? TouchPhase.Began : finger.Lifted ? TouchPhase.Ended
                    : finger.Delta != Vector2.zero ? TouchPhase.Moved : TouchPhase.Stationary;
                touches.Add(new Touch(finger.Position, finger.Delta, phase));
                finger.Delta = Vector2.zero;
                finger.Began = true;
                finger.Ended = phase == TouchPhase.Ended;
            }
            _touches = touches.ToArray();
        }

        internal static void ResetTouches()
        {
            _fingers.Clear();
            _touches = new Touch[0];
        }

        public static bool GetKey(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }
    }
}
