// Stand-in for the Unity engine: UnityEngine.Touch: a finger's touch in a frame.
namespace UnityEngine
{
    public struct Touch
    {
        internal Touch(Vector2 position, Vector2 deltaPosition, TouchPhase phase)
        {
            this.position = position;
            this.deltaPosition = deltaPosition;
            this.phase = phase;
        }

        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }
}
