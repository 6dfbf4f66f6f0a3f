// Stand-in for the Unity engine: UnityEngine.StaticBatchingUtility. Nothing is rendered, so there is nothing to batch.
namespace UnityEngine
{
    public static class StaticBatchingUtility
    {
        public static void Combine(GameObject[] gos, GameObject staticBatchRoot)
        {
        }
    }
}
