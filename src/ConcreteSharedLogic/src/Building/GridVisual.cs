/*
 * Draws the grid's X by Y by Z cells as wire-cube gizmos in the editor, and reports whether a
 * given id matches its own.
 */
namespace Core.Building
{
    using UnityEngine;

    public class GridVisual : MonoBehaviour
    {
		[SerializeField]
        private int _id;
        [SerializeField]
        private Grid _gridModel;
        [SerializeField]
        private Color _color = Color.red;

        public bool IsCorrectGrid(int id)
        {
            return id == _id;
        }

        public Grid GetGrid()
        {
            return _gridModel;
        }

        private void OnDrawGizmos()
        {
            for (int z = 0; z < _gridModel.Z; z++)
            {
                for (int y = 0; y < _gridModel.Y; y++)
                {
                    for (int x = 0; x < _gridModel.X; x++)
                    {
                        Gizmos.color = _color;
                        // The sample point adds transform.position and StartPoint, and
                        // GetWorldPositionFrom subtracts StartPoint before snapping. Each cube is
                        // therefore drawn at StartPoint plus transform.position rounded down to
                        // whole cells, plus the cell offset. With the object at the origin, the
                        // cubes match the model's cells.
                        var wPos = _gridModel.GetWorldPositionFrom(transform.position + _gridModel.StartPoint + new Vector3(x * _gridModel.CellSizeX, y * _gridModel.CellSizeY, z * _gridModel.CellSizeZ));
                        Gizmos.DrawWireCube(wPos, new Vector3(_gridModel.CellSizeX, _gridModel.CellSizeY, _gridModel.CellSizeZ));

                    }
                }
            }
        }
    }
}
