// Stand-in for the Unity engine: UnityEngine.MeshCollider. It fills the box around its mesh's vertices, taken when
// the mesh is given (Unity bakes a mesh collider's shape then).
using System;

namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        private Mesh _sharedMesh;
        private Bounds? _box;

        public Mesh sharedMesh
        {
            get { return _sharedMesh; }
            set
            {
                _sharedMesh = value;
                _box = null;
                Vector3[] vertices = value != null ? value.vertices : new Vector3[0];
                if (vertices.Length == 0)
                {
                    return;
                }
                Vector3 min = vertices[0];
                Vector3 max = vertices[0];
                foreach (Vector3 v in vertices)
                {
                    min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                    max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
                }
                _box = new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal override Bounds LocalBounds()
        {
            return _box ?? base.LocalBounds();
        }
    }
}
