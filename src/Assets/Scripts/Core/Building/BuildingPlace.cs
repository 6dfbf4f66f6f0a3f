/*
 * Lays out a flat grid of placement cells under this object. The Generate context menu removes all
 * children and creates _width × _height cells, each with a BoxCollider of _segmentSize.
 * OnDrawGizmos draws the same grid as red wire cubes when _isDrawGizmos is set.
 */
using UnityEngine;

namespace Core.Building
{
    public class BuildingPlace : MonoBehaviour
    {
        [SerializeField] private bool _isDrawGizmos;
        [SerializeField] private int _width = 20;
        [SerializeField] private int _height = 20;
        [SerializeField] private Vector3 _segmentSize = Vector3.one * 2;

        [ContextMenu("Generate")]
        private void Generate()
        {
            // Children are collected first, because DestroyImmediate removes them at once and
            // would shift child indices inside a single loop.
            Transform[] children = new Transform[transform.childCount];
            
            for (int i = 0; i < transform.childCount; i++)
            {
                children[i] = transform.GetChild(i);
            }
            
            for (int i = 0; i < children.Length; i++)
            {
                DestroyImmediate(children[i].gameObject);
            }

            for (int x = 0; x < _width; x++)
            {
                for (int y = 0; y < _height; y++)
                {
                    // x steps along forward by the segment's z size and y steps along right by its
                    // x size. With a segment of (2,2,2), x=1 and y=3 give an offset of (6,0,2) and
                    // the name Cell_3_1.
                    Vector3 absY = (Vector3.right * y * _segmentSize.x);
                    Vector3 absX = (Vector3.forward * x * _segmentSize.z);
                    // Positions are cell centres, so the first cell extends half a segment behind
                    // this object's position.
                    Vector3 pos = transform.position + absY + absX;
                    GameObject cell = new GameObject("Cell_" + y + "_" + x);
                    cell.transform.position = pos;
                    cell.transform.SetParent(transform);
                    var boxColl = cell.AddComponent<BoxCollider>();
                    boxColl.size = _segmentSize;
                }
            }
        }

        private void OnDrawGizmos()
        {
            if (!_isDrawGizmos)
                return;
            
            for (int x = 0; x < _width; x++)
            {
                for (int y = 0; y < _height; y++)
                {
                    Gizmos.color = Color.red;
                    // The same formula as Generate, so the gizmos line up with the generated
                    // cells.
                    Vector3 absY = (Vector3.right * y * _segmentSize.x);
                    Vector3 absX = (Vector3.forward * x * _segmentSize.z);
                    Vector3 pos = transform.position + absY + absX;
                    Gizmos.DrawWireCube(pos, _segmentSize);
                }
            }
        }
    }
}
