using GameItems;
using UnityEngine;

/// <summary>
/// A matrix of building pieces as the save keeps it: the positions of its cells, the item its pieces are
/// (their resource name under Items/) and their rotation.
/// </summary>
[System.Serializable]
public class SerializableMatrix
{
    public int matrixID;
    public string path;
    public Quaternion rotation;
    public Vector3[][] PlaceItemsMatrix;

    public SerializableMatrix()
    {
    }

    public SerializableMatrix(PlaceItem[][] matrix, int id)
    {
        matrixID = id;
        PlaceItemsMatrix = Matrix.ToVector3(matrix);
        foreach (var row in matrix)
        {
            foreach (var item in row)
            {
                if (item != null && path == null)
                {
                    path = DB_Core.IdToName(item.items[0].id);
                    rotation = item.transform.rotation;
                }
            }
        }
    }
}
