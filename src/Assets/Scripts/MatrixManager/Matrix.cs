/*
 * Holds one grid of placed items as a jagged array of PlaceItem rows of equal length, plus an id
 * that the items also store in matrixId. New items are added relative to an existing root item.
 * The grid is first widened if the target cell falls outside it, and then the root's position is
 * looked up again, because widening can shift every item. The grid can be turned into positions
 * for saving, and it can be rebuilt from a SerializableMatrix by instantiating prefabs.
 */
using UnityEngine;
using GameItems;
[System.Serializable]
public class Matrix : Object
{
	public int id;
	public GameItems.PlaceItem[][] placeItemMatrix;
	public Matrix():base()
	{
		this.id = id; 
		this.placeItemMatrix = new PlaceItem[1][];
		placeItemMatrix [0] = new PlaceItem[1];
	}
	/// <summary>
	/// Starts as a 1x1 grid whose only cell is the given item; NewMatrix sets that item's matrixId.
	/// </summary>
	public Matrix(int id, PlaceItem item)
	{
		this.id = id;
		this.placeItemMatrix = new PlaceItem[1][];
		placeItemMatrix [0] = new PlaceItem[1];
        placeItemMatrix [0] [0] = item;
	}

	/// <summary>
	/// Rebuilds the grid from saved data. The size comes from the saved row count and the first
	/// row's length. One instance of the prefab at Resources/Items/path is created per saved cell,
	/// given that cell's position and the shared rotation, and placed with Place(false).
	/// Instantiate is inherited from UnityEngine.Object.
	/// </summary>
	public Matrix(SerializableMatrix sm)
	{

		id = sm.matrixID;
		placeItemMatrix = CreateMatrix (sm.PlaceItemsMatrix.Length, sm.PlaceItemsMatrix [0].Length);
		for (int i = 0; i < sm.PlaceItemsMatrix.Length; i++) {
			for (int j = 0; j < sm.PlaceItemsMatrix [i].Length; j++) {
				GameObject tempObj = Instantiate (Resources.Load ("Items/" + sm.path)) as GameObject;
				tempObj.transform.position = sm.PlaceItemsMatrix [i] [j];
				tempObj.transform.rotation = sm.rotation;
				PlaceItem tempPlaceItem = tempObj.GetComponent<PlaceItem> ();
				placeItemMatrix [i] [j] = tempPlaceItem;
				tempPlaceItem.matrixId = sm.matrixID;

				tempPlaceItem.Place (false);
			}
		}
	}

	/// <summary>
	/// Empty cells become Vector3.zero, so the result has the same shape as the input.
	/// </summary>
	public static Vector3[][] ToVector3(PlaceItem[][] placeItems)
	{
		Vector3[][] v3 = new Vector3[placeItems.Length][] ;
		for (int i = 0; i < v3.Length; i++) {
			v3 [i] = new Vector3[placeItems [i].Length];
		}
		for (int i = 0; i < placeItems.Length; i++) {
			for (int j = 0; j < placeItems [i].Length; j++) {
				if (placeItems [i] [j] != null) {
					v3 [i] [j] = placeItems [i] [j].transform.position;
				} else {
					v3 [i] [j] = Vector3.zero;
				}
			}
		}
		return v3;
	}

	public PlaceItem[][] CreateMatrix(int newI, int newJ)
	{

		PlaceItem[][] result = new PlaceItem[newI][];
		for (int i = 0; i < result.Length; i++) {
			result [i] = new PlaceItem[newJ];
		}
		return result;
	
	}


	/// <summary>
	/// Grows the grid only when the root position plus the delta falls outside it, adding |iDelta|
	/// rows and |jDelta| columns. A negative delta shifts the existing items by one row or column,
	/// so the new space opens at the top or left. Example: in a 2x2 grid with the root at (0,1), an
	/// iDelta of -1 targets (-1,1), which is out of range, so the new grid is 3x2 and the root
	/// moves to (1,1).
	/// </summary>
	public void ExpandMatrix(int iDelta, int jDelta, PlaceItem rootItem)
	{
		Debug.Log ("iDelta  " +iDelta);
		Debug.Log ("jDelta  " + jDelta);

		MatrixVector2 rootPosition = Matrix.FindPosition (rootItem, this.placeItemMatrix);
		int finalPositionI = rootPosition.i + iDelta;
		int finalPositionJ = rootPosition.j + jDelta;
		if (CheckOutOfRange(finalPositionI,finalPositionJ,this.placeItemMatrix))
		{
			int newI = placeItemMatrix.Length + Mathf.Abs(iDelta);
			int newJ = placeItemMatrix [0].Length + Mathf.Abs(jDelta);
			PlaceItem[][] result = CreateMatrix (newI, newJ);
			int i_offset = 0, j_offset = 0;
			if (iDelta < 0)
				i_offset = 1;
			if (jDelta < 0)
				j_offset = 1;
			for (int i = 0; i < placeItemMatrix.Length; i++) {
				for (int j = 0; j < placeItemMatrix [i].Length; j++) {
					result [i + i_offset] [j + j_offset] = placeItemMatrix [i] [j];
				}
			}
			placeItemMatrix = result;
		} 
	}

    /// <summary>
    /// Returns null when i or j is past the last row or column; the column count is read from row
    /// 0, which relies on a rectangular grid.
    /// </summary>
    public static PlaceItem GetElementFromArray(int i, int j, PlaceItem[][] mas)
    {
        if (mas.Length-1 < i)
        {
            return null;
        }
        if (mas[0].Length-1 < j)
        {
            return null; 
        }
        return mas[i][j];
    }

    /// <summary>
    /// True when either index is negative or past the end; columns are measured on row 0 here too.
    /// </summary>
    public bool CheckOutOfRange(int i, int j, PlaceItem[][] mas)
    {
        if (i < 0 || j < 0)
        {
            return true;
        }
        if (mas.Length - 1 < i)
        {
            return true;
        }
        if (mas[0].Length-1 < j)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Throws when both deltas are zero or when the target cell is already filled. Continuing the
    /// ExpandMatrix example, the root is found again at (1,1), so the new item goes to (0,1).
    /// </summary>
    public void ExpandMatrixWithElement (int iDelta, int jDelta, PlaceItem newItem, PlaceItem rootItem)   
    {
        if(iDelta == 0 && jDelta == 0)
        {
            throw new System.Exception("No delta");
        }
        ExpandMatrix(iDelta,jDelta,rootItem);
        MatrixVector2 rootPosition = Matrix.FindPosition(rootItem, this.placeItemMatrix);
        Debug.Log(string.Format("NEW rootPositon i : {0} j : {1}", rootPosition.i, rootPosition.j));
        int finalPositionI = rootPosition.i + iDelta;
        int finalPositionJ = rootPosition.j + jDelta;
        Debug.Log("finalPositionI _ " + finalPositionI + "    finalPositionJ _ " + finalPositionJ);
        if (placeItemMatrix[Mathf.Abs(finalPositionI)][Mathf.Abs(finalPositionJ)] != null)
        {
            throw new System.Exception("Try to change existing");
        }
        placeItemMatrix[Mathf.Abs(finalPositionI)][Mathf.Abs(finalPositionJ)] = newItem;
        
    }

	/// <summary>
	/// Compares items by reference; when the item is absent, it logs an error and returns (0,0).
	/// </summary>
	public static MatrixVector2 FindPosition (PlaceItem item, PlaceItem[][] matrix)
	{
		for (int i = 0; i < matrix.Length; i++) {
			for (int j = 0; j < matrix [i].Length; j++) {
				if (matrix [i] [j] == item) {
					return new MatrixVector2 (i, j);
				}
			}
		}
		Debug.LogError ("matrix not contains " + item);
		return new MatrixVector2 (0, 0);
	}

	/// <summary>
	/// Logs one line per row, prefixed with the row index, showing each cell's world position or
	/// NULL.
	/// </summary>
	public static void OutPut (PlaceItem[][] matrix)
	{
		for (int i = 0; i < matrix.Length; i++) {
			string line = i.ToString();
			for (int j = 0; j < matrix [i].Length; j++) {
                line += "\t\t" + ((GetElementFromArray(i,j,matrix) != null)? matrix[i][j].transform.position.ToString() : "NULL");
			}
			Debug.Log (line);
		}
	}

}
