/*
 * At Awake, turns a mesh inside out so it renders from the opposite side: it negates every normal
 * and reverses each triangle's winding. Any MeshCollider then gets the reversed mesh.
 */
using UnityEngine;
 [RequireComponent (typeof (MeshFilter))]
public class ReverseNormals : MonoBehaviour 
{
 
    // Use this for initialization
    void Awake () {
        MeshFilter filter = GetComponent(typeof(MeshFilter)) as MeshFilter;
        if(filter != null)
        {
            // filter.mesh gives this object its own mesh instance, so the shared asset is left
            // unchanged.
            Mesh mesh = filter.mesh;
            Vector3[] normals = mesh.normals;
            for(int i=0;i<normals.Length;i++)
                normals[i] = -normals[i];
            mesh.normals = normals;

            for(int m=0;m<mesh.subMeshCount;m++)
            {
                int[] triangles = mesh.GetTriangles(m);
                // Swapping the first two indices flips the winding: triangle (4,5,6) becomes
                // (5,4,6), so culling now hides the former front faces.
                for(int i=0;i<triangles.Length;i+=3)
                {
                    int temp = triangles[i + 0];
                    triangles[i + 0] = triangles[i + 1];
                    triangles[i + 1] = temp;
                }
                mesh.SetTriangles(triangles, m);
            }
        }
        MeshCollider meshCollider = GetComponent<MeshCollider>();
        // The collider uses the reversed mesh so that collisions match the flipped faces.
        if(meshCollider != null) meshCollider.sharedMesh = filter.mesh;
    }
}
