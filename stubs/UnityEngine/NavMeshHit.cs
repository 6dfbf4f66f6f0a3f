// Stand-in for the Unity engine: UnityEngine.NavMeshHit (UnityEngine.AI.NavMeshHit in later versions).
namespace UnityEngine
{
    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
    }
}
