// Stand-in for the Unity engine: UnityEngine.RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider collider { get; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
