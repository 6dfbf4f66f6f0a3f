// Stand-in for the Unity engine: UnityEngine.Touch.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; }
        public Vector2 deltaPosition { get; }
        public TouchPhase phase { get; }
    }
}
