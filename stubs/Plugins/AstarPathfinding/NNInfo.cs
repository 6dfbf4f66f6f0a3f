// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.NNInfo, the answer to a nearest-point query.
using UnityEngine;

namespace Pathfinding
{
    public struct NNInfo
    {
        public readonly Vector3 position;

        public NNInfo(Vector3 position)
        {
            this.position = position;
        }
    }
}
