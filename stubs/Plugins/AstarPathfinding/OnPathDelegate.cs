// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.OnPathDelegate, the callback of a path request.
namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);
}
