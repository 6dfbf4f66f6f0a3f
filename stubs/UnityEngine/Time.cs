// Stand-in for the Unity engine: UnityEngine.Time (advanced by a fixed step each frame of the player loop).
using System;

namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;
        private static float _fixedDeltaTime = 0.02f;
        private static float _levelLoadTime;

        public static float time { get; private set; }

        public static float deltaTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static int renderedFrameCount
        {
            get { return frameCount; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - _levelLoadTime; }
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

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            realtimeSinceStartup += step;
            deltaTime = step * _timeScale;
            time += deltaTime;
        }

        internal static void MarkLevelLoad()
        {
            _levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            _timeScale = 1f;
            _fixedDeltaTime = 0.02f;
            _levelLoadTime = 0f;
        }
    }
}
