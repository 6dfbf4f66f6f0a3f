// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.RVO.RVOController, local avoidance of an agent; no agent moves here.
using UnityEngine;

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour
    {
    }
}
