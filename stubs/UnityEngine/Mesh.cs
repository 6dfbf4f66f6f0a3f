// Stand-in for the Unity engine: UnityEngine.Mesh (keeps its arrays; 16-bit indices take at most 65535 vertices).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private List<int[]> _subMeshes = new List<int[]> { new int[0] };

        public Rendering.IndexFormat indexFormat { get; set; }

        /// <summary>
        /// Always true here; in Unity an imported mesh without read/write access enabled is not
        /// readable.
        /// </summary>
        public bool isReadable
        {
            get { return true; }
        }

        public int vertexCount
        {
            get { return _vertices.Length; }
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                if (value != null && value.Length > ushort.MaxValue && indexFormat == Rendering.IndexFormat.UInt16)
                {
                    Debug.LogError("Mesh.vertices is too large. A mesh may not have more than 65535 vertices.");
                    return;
                }
                _vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
            }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])_normals.Clone(); }
            set { _normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { _uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] subMesh in _subMeshes)
                {
                    all.AddRange(subMesh);
                }
                return all.ToArray();
            }
            // Unity rejects, with a logged error, a count not a multiple of three or an index past
            // the vertices; no check here.
            set
            {
                _subMeshes = new List<int[]> { value != null ? (int[])value.Clone() : new int[0] };
            }
        }

        public int subMeshCount
        {
            get { return _subMeshes.Count; }
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])_subMeshes[submesh].Clone();
        }

        /// <summary>
        /// Unity logs an error for a submesh index at or past subMeshCount; this stub adds empty
        /// submeshes up to it.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            while (_subMeshes.Count <= submesh)
            {
                _subMeshes.Add(new int[0]);
            }
            _subMeshes[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0];
        }

        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[_vertices.Length];
            foreach (int[] subMesh in _subMeshes)
            {
                for (int i = 0; i + 2 < subMesh.Length; i += 3)
                {
                    Vector3 a = _vertices[subMesh[i]];
                    Vector3 b = _vertices[subMesh[i + 1]];
                    Vector3 c = _vertices[subMesh[i + 2]];
                    Vector3 u = b - a;
                    Vector3 v = c - a;
                    Vector3 face = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
                    sums[subMesh[i]] = sums[subMesh[i]] + face;
                    sums[subMesh[i + 1]] = sums[subMesh[i + 1]] + face;
                    sums[subMesh[i + 2]] = sums[subMesh[i + 2]] + face;
                }
            }
            for (int i = 0; i < sums.Length; i++)
            {
                float length = sums[i].magnitude;
                sums[i] = length > 1e-5f ? sums[i] / length : new Vector3(0f, 0f, 0f);
            }
            _normals = sums;
        }

        // Nothing reads the bounds of a mesh here, so none are kept.
        public void RecalculateBounds()
        {
        }
    }
}
