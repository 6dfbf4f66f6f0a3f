// Stand-in for the Unity engine: UnityEngine.CapsuleCollider.
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }
}
