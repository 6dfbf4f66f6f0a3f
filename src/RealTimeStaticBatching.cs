/*
 * Merges the larger readable child meshes under this object into static batches, at Start or from
 * the context menu. Children are gathered, including inactive ones, and filtered. The rest go to
 * StaticBatchingUtility with this object as the batch root.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    public class RealTimeStaticBatching : MonoBehaviour 
    {

        void Start() 
        {
            CombineInternal();
        }
        
        public void Combine() { }

        [ContextMenu("Combine")]
        public void CombineInternal()
        {
            var filters = GetComponentsInChildren<MeshFilter>(true);
            var objectsToCombine = new List<GameObject>();

            foreach (var filter in filters)
            {
                if (filter.sharedMesh == null) continue;

                // Static batching reads vertex data, so meshes without CPU-readable data are
                // reported and left out.
                if (!filter.sharedMesh.isReadable)
                {
                    Debug.LogWarning(filter.sharedMesh.name + " is not readable");
                    continue;
                }

                // Only objects with a non-skinned renderer are combined, because skinned meshes
                // deform and cannot be static-batched.
                if (filter.gameObject.GetComponent<Renderer>() == null) continue;
                if (filter.gameObject.GetComponent<SkinnedMeshRenderer>() != null) continue;
                // vertices.Length equals vertexCount, so this skips any mesh under 300 vertices: a
                // 250-vertex mesh stays separate and a 400-vertex one is combined.
                if (filter.sharedMesh.vertices.Length < 300 && filter.sharedMesh.vertexCount < 900) continue;

                objectsToCombine.Add(filter.gameObject);
            }

            StaticBatchingUtility.Combine(objectsToCombine.ToArray(), gameObject);
        }
        
    }
}
