// Stand-in for the Unity engine: UnityEngine.Touch. A finger of the stand-in's touch screen does not move.
namespace UnityEngine
{
    public struct Touch
    {
        internal Touch(Vector2 position, TouchPhase phase)
        {
            this.position = position;
            this.phase = phase;
        }

        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }
}
