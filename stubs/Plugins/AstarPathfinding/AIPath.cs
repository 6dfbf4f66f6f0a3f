// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.AIPath, the movement script that follows paths. No destination is ever given to it, so it stands still.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;

        public Vector3 velocity
        {
            get { return Vector3.zero; }
        }

        public Vector3 desiredVelocity
        {
            get { return Vector3.zero; }
        }
    }
}
