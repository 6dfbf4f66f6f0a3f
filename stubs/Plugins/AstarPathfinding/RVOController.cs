// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.RVO.RVOController, local avoidance between moving characters; nothing moves along paths here.
using UnityEngine;

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour
    {
    }
}
