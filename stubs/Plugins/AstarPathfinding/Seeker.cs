// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.Seeker, which requests paths for its object. Paths are straight lines.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public class Seeker : MonoBehaviour
    {
        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
        {
            var path = new Path(new List<Vector3> { start, end });
            if (callback != null)
            {
                callback(path);
            }
            return path;
        }
    }
}
