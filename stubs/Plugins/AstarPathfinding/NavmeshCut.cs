// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.NavmeshCut, which cuts a hole in the navmesh; there is no navmesh here.
using UnityEngine;

namespace Pathfinding
{
    public class NavmeshCut : MonoBehaviour
    {
    }
}
