// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.Path, a calculated path.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Path
    {
        public List<Vector3> vectorPath;

        internal Path(List<Vector3> vectorPath)
        {
            this.vectorPath = vectorPath;
        }
    }
}
