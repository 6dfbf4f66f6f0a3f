// Stand-in for the Unity engine: UnityEngine.MeshCollider.
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }
}
