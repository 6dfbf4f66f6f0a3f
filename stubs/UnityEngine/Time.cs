// Stand-in for the Unity engine: UnityEngine.Time (advanced by a fixed step each frame of the player loop).
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;
        private static float _fixedDeltaTime = 0.02f;
        private static double _time;
        private static double _realtime;
        private static double _levelLoadTime;

        public static float time
        {
            get { return (float)_time; }
        }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return (float)_realtime; }
        }

        public static int frameCount { get; private set; }

        public static int renderedFrameCount
        {
            get { return frameCount; }
        }

        public static float timeSinceLevelLoad
        {
            get { return (float)(_time - _levelLoadTime); }
        }

        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = Math.Max(0f, value); }
        }

        public static float fixedDeltaTime
        {
            get { return _fixedDeltaTime; }
            set { _fixedDeltaTime = value; }
        }

        // Game time and unscaled time kept in double, so that timers over many frames don't drift.
        internal static double TimeAsDouble
        {
            get { return _time; }
        }

        internal static double RealtimeAsDouble
        {
            get { return _realtime; }
        }

        // Whether a moment of game time (or unscaled time) has come, allowing for rounding.
        internal static bool HasReached(double moment, bool realtime)
        {
            return (realtime ? _realtime : _time) >= moment - 1e-5;
        }

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            _realtime += step;
            deltaTime = step * _timeScale;
            _time += (double)step * _timeScale;
        }

        internal static void MarkLevelLoad()
        {
            _levelLoadTime = _time;
        }

        internal static void Reset()
        {
            _time = 0.0;
            _realtime = 0.0;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            frameCount = 0;
            _timeScale = 1f;
            _fixedDeltaTime = 0.02f;
            _levelLoadTime = 0.0;
        }
    }
}
