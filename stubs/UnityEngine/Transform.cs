// Stand-in for the Unity engine: UnityEngine.Transform.
namespace UnityEngine
{
    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; }
    }
}
