/*
 * Editor helper: the ReCombineTops context-menu command assigns TopsMeshes in order to the
 * MeshFilters under treeTopGO, root included, following GetComponentsInChildren order. Assignment
 * stops once the meshes run out, so filters past that point keep their mesh, and surplus meshes go
 * unused.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ReCombine : MonoBehaviour
{
    [SerializeField]
    public bool recombine;

    [SerializeField]
    private Mesh[] TopsMeshes;

    private Rigidbody temp_rb;

    private Transform[] childrenTops;

    [SerializeField]
    public GameObject treeTopGO;

    private void Start()
    {
    }

    [ContextMenu("ReCombineTops")]
    public void ReCombineTops()
    {
        temp_rb = treeTopGO.GetComponent<Rigidbody>();
        childrenTops = treeTopGO.GetComponentsInChildren<Transform>();
        int meshIndex = 0;
        for (int i = 0; i != childrenTops.Length; i++)
        {
            MeshFilter meshFilter = childrenTops[i].gameObject.GetComponent<MeshFilter>();
            if (meshFilter != null && meshIndex != TopsMeshes.Length)
            {
                meshFilter.mesh = TopsMeshes[meshIndex];
                meshIndex++;
            }
        }
    }
}
