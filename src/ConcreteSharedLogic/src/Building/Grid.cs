/*
 * Maps world positions to integer cell indices of a box grid that starts at StartPoint with
 * separate cell sizes per axis, and maps indices back to cell centers. Snapping a point means
 * calling GetIdx and then GetWorldPositionFrom.
 */
namespace Core.Building
{
    using System;
    using UnityEngine;

    [Serializable]
    public class Grid
    {
        public int X;
        public int Y;
        public int Z;

        public float CellSizeX;
        public float CellSizeY;
        public float CellSizeZ;

        public Vector3 StartPoint;

        private Vector3 _offsetToCenter => new Vector3(CellSizeX * 0.5f, CellSizeY * 0.5f, CellSizeZ * 0.5f);

        /// <summary>
        /// Floors each axis, so points below StartPoint get negative indices. For example, with
        /// StartPoint 0 and cell size 2, x 3.9 gives 1 and x -0.1 gives -1. Cell sizes must be
        /// non-zero, and indices are not checked against X, Y or Z.
        /// </summary>
        public Vector3Int GetIdx(Vector3 worldPosition)
        {
            var diff = worldPosition - StartPoint;

            return new Vector3Int(Mathf.FloorToInt(diff.x / CellSizeX), Mathf.FloorToInt(diff.y / CellSizeY), Mathf.FloorToInt(diff.z / CellSizeZ));
        }

        public Vector3 GetWorldPositionFrom(Vector3Int gridIdx)
        {
            // Returns the cell center. For example, index 1 with cell size 2 and StartPoint 0
            // gives 2 + 1 = 3.
            return StartPoint + new Vector3(gridIdx.x * CellSizeX, gridIdx.y * CellSizeY, gridIdx.z * CellSizeZ) + _offsetToCenter;
        }

        public Vector3 GetWorldPositionFrom(Vector3 input)
        {
            var gridIdx = GetIdx(input);

            return GetWorldPositionFrom(gridIdx);
        }
    }
}
