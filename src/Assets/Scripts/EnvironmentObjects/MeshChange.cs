using UnityEngine;

/// <summary>
/// A world object that looks more broken as its health goes down: one mesh per stage, the whole one first.
/// </summary>
public class MeshChange : MonoBehaviour
{
    [SerializeField] private MeshFilter meshFilter;
    [SerializeField] private Mesh[] meshes = new Mesh[0];

    public void UpdateMesh(float healthPercents)
    {
        if (meshes.Length == 0)
        {
            return;
        }
        var stage = Mathf.Clamp((int)((1f - healthPercents) * meshes.Length), 0, meshes.Length - 1);
        meshFilter.mesh = meshes[stage];
    }
}
