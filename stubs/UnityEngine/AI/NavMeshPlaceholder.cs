// Stand-in for the Unity engine: the UnityEngine.AI namespace. Its callers also import UnityEngine, where
// NavMeshAgent, NavMesh and NavMeshHit live (a second copy here would make their names ambiguous).
namespace UnityEngine.AI
{
    internal static class NavMeshPlaceholder
    {
    }
}
