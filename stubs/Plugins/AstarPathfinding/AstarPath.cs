// Stand-in for the A* Pathfinding Project plug-in: AstarPath, the pathfinding object of a scene. No graph is scanned: paths are straight lines and the nearest point is the point itself.
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    private static AstarPath _active;
    private readonly AstarData _data = new AstarData();

    public static AstarPath active
    {
        get
        {
            if (_active == null)
            {
                new GameObject("AstarPath").AddComponent<AstarPath>();
            }
            return _active;
        }
    }

    public AstarData data
    {
        get { return _data; }
    }

    public NNInfo GetNearest(Vector3 position)
    {
        return new NNInfo(position);
    }

    private void Awake()
    {
        if (_active == null)
        {
            _active = this;
        }
    }

    private void OnDestroy()
    {
        if (_active == this)
        {
            _active = null;
        }
    }
}
