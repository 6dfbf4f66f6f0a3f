// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.AIDestinationSetter, which points the AIPath of its object at a target. The stand-in AIPath does not move, so the target is only kept.
using UnityEngine;

namespace Pathfinding
{
    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;
    }
}
