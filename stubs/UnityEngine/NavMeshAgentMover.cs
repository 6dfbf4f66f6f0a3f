// Stand-in for the Unity engine: moves the NavMeshAgents of its GameObject on the player loop.
namespace UnityEngine
{
    internal class NavMeshAgentMover : MonoBehaviour
    {
        private void Update()
        {
            foreach (NavMeshAgent agent in gameObject.GetComponents<NavMeshAgent>())
            {
                agent.Step(Time.deltaTime);
            }
        }
    }
}
