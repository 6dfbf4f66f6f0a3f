// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.AstarData, the graphs of the scene's AstarPath.
namespace Pathfinding
{
    public class AstarData
    {
        public static AstarPath active
        {
            get { return AstarPath.active; }
        }

        /// <summary>
        /// The bytes are ignored in this stub, unlike the A* Pathfinding Project, where this call
        /// replaces the graphs with those serialized in the bytes.
        /// </summary>
        public void DeserializeGraphs(byte[] bytes)
        {
            // Paths are straight lines here, so the saved graph is not needed.
        }
    }
}
