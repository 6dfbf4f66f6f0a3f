// Stand-in for the Unity engine: UnityEngine.MeshCollider. It fills the box around its mesh's vertices.
using System;

namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override Bounds LocalBounds()
        {
            Vector3[] vertices = sharedMesh != null ? sharedMesh.vertices : new Vector3[0];
            if (vertices.Length == 0)
            {
                return base.LocalBounds();
            }
            Vector3 min = vertices[0];
            Vector3 max = vertices[0];
            foreach (Vector3 v in vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}
