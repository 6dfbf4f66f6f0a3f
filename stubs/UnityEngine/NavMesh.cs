// Stand-in for the Unity engine: UnityEngine.NavMesh (UnityEngine.AI.NavMesh in later versions). There is no
// baked mesh: every point counts as on it.
namespace UnityEngine
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
