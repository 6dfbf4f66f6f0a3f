// Stand-in for the Unity engine: UnityEngine.MeshFilter.
namespace UnityEngine
{
    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }

        public Mesh sharedMesh
        {
            get { return mesh; }
            set { mesh = value; }
        }
    }
}
