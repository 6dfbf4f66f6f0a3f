/*
 * Loads the serialized A* graphs from the assigned text asset into the active pathfinder on Start.
 */
using UnityEngine;

namespace Pathfinding
{
    public class PathUpdater : MonoBehaviour
    {
        [SerializeField]
        private TextAsset graph;

        private void Start()
        {
            AstarPath.active.data.DeserializeGraphs(graph.bytes);
        }
    }
}
