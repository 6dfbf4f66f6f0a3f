// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.AIDestinationSetter, which gives the AIPath of its object its target's position as the destination each frame.
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;

        private AIPath _ai;

        private void OnEnable()
        {
            _ai = GetComponent<AIPath>();
        }

        private void Update()
        {
            if (target != null && _ai != null)
            {
                _ai.destination = target.position;
            }
        }
    }
}
