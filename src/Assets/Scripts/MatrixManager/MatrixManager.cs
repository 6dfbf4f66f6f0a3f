/*
 * Keeps every grid of connected placed items and fits new placements into them. NewElement either
 * starts a new grid under a random id when the given ID is 0, or finds the grid by id, grows it
 * around the root item and stores the new item. It then hides the walls that adjacent items share.
 * While enabled, the component registers Save and Loading with SaveController's events, converting
 * grids to SerializableMatrix entries and back. The static instance field is set in Start, so it
 * stays null until then.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GameItems;

public class MatrixManager : MonoBehaviour {

	public static MatrixManager instance;
	public List<Matrix> matrixList = new List<Matrix>();


	/// <summary>
	/// Creates a one-cell grid and stamps the id onto the item, which is how later placements find
	/// this grid.
	/// </summary>
	public void NewMatrix(int id, PlaceItem placeItem)
	{
		Matrix result = new Matrix (id, placeItem);
		placeItem.matrixId = id;
		matrixList.Add (result);
        Debug.Log(result.id);
        Debug.LogError(result.placeItemMatrix + " " + result.placeItemMatrix.Length);
        foreach (Matrix item in matrixList)
        {
            Debug.Log(item);
            Debug.Log(item.id);
            Debug.Log(item.placeItemMatrix);
        }
    }

	/// <summary>
	/// Returns null when no grid has this id; if ids repeat, the first grid added wins.
	/// </summary>
	public Matrix FindMatrixById(int id)
	{
        return matrixList.FirstOrDefault(matrix => matrix.id == id);
        
	}

	public void PrintMatrix(PlaceItem[][] matrix)
	{
		Debug.Log ("___________________________________");
		for(int i = 0; i < matrix.Length; i++)
		{
			string line = string.Empty;
			for (int j = 0; j < matrix[i].Length; j++) 
			{
				if (matrix [i] [j] != null) 
				{
					line += matrix [i] [j].name + "_";	
				} 
				else
				{
					line += "null_";	
				}
			}
			Debug.Log (line);
		}
		Debug.Log ("___________________________________");
	}

	/// <summary>
	/// delta.y is the row step and delta.x the column step, so Vector2(1, 0) adds a cell one column
	/// to the right of rootItem. Random.Range with int bounds returns 0 to 999999.
	/// </summary>
	public void NewElement(PlaceItem rootItem, PlaceItem placeItem, int ID, Vector2 delta)
	{
		Debug.Log  (string.Format (" deltaI : {0} , deltaJ : {1}", (int)delta.y, (int)delta.x));
		if (ID == 0) 
		{
			NewMatrix (Random.Range(0,1000000), placeItem);
			return;
		}

		Matrix currentMatrix = FindMatrixById (ID);
		Debug.LogWarning ("currentMatrix " + currentMatrix);
		Debug.LogWarning ("____________ INPUT_MATRIX ___________");
		Matrix.OutPut (currentMatrix.placeItemMatrix);
		Debug.LogWarning ("____________ PRE_EXPANDED ___________");
        foreach (Matrix item in matrixList)
        {
            Debug.Log(item);
            Debug.Log(item.id);
            Debug.Log(item.placeItemMatrix);
        }
		currentMatrix.ExpandMatrixWithElement ((int)delta.y, (int)delta.x, placeItem, rootItem);
		Debug.LogWarning ("____________ Post_EXPANDED ___________");
        foreach (Matrix item in matrixList)
        {
            Debug.Log(item);
            Debug.Log(item.id);
            Debug.Log(item.placeItemMatrix);
        }
		placeItem.matrixId = ID;
		WallDelete(currentMatrix.placeItemMatrix);
	}

	/// <summary>
	/// For each filled cell, any filled neighbour has its shared wall hidden on both items:
	/// activate[3] faces column j-1, [2] faces j+1, [1] faces row i-1 and [0] faces row i+1.
	/// Example: items at (0,0) and (0,1) hide (0,0).activate[2] and (0,1).activate[3]. This method
	/// only turns walls off, and each item needs at least four activate entries.
	/// </summary>
	public void  WallDelete(PlaceItem [][]matrix)
	{
		for(int i = 0; i != matrix.Length; i++)
		{
			for(int j = 0; j != matrix[i].Length;j++)
			{
				if (matrix [i] [j] == null)
				{
					continue;
				}
				if (j != 0 )
				{
					if (matrix[i][j-1] != null)
					{
						matrix[i][j].activate[3].SetActive(false);
						matrix[i][j-1].activate[2].SetActive(false);
					}
				}
				if (j != matrix[i].Length-1)
				{
					if (matrix[i][j+1] != null)
					{
						matrix[i][j].activate[2].SetActive(false);
						matrix[i][j+1].activate[3].SetActive(false);
					}
				}
				if (i != 0)
				{
					if (matrix[i-1][j] != null)
					{
						matrix[i][j].activate[1].SetActive(false);
						matrix[i-1][j].activate[0].SetActive(false);
					}
				}
				if (i != matrix.Length-1)
				{
					if (matrix[i+1][j] != null)
					{
						matrix[i][j].activate[0].SetActive(false);
						matrix[i+1][j].activate[1].SetActive(false);
					}
				}
			}
		}
	}


    private void Start()
    {
        instance = this;
    }


    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed manager
    /// from receiving save and load events.
    /// </summary>
    void OnEnable()
    {
        SaveController.onSave += Save;
        SaveController.onLoad += Loading;
    }

    void OnDisable()
    {
        SaveController.onSave -= Save;
        SaveController.onLoad -= Loading;
    }

    /// <summary>
    /// Replaces the in-memory list with grids rebuilt from the saved data, which re-instantiates
    /// their items, and then applies wall hiding to each rebuilt grid.
    /// </summary>
    public void Loading()
    {

		SerializableMatrix[] sml = SaveLoadMatrix.Load ().ToArray ();

        if (sml == null) 
		{
            return;
        }
        matrixList.Clear();
		foreach (SerializableMatrix item in sml)
		{
			Matrix temp = new Matrix(item);
            matrixList.Add(temp);           
			WallDelete (temp.placeItemMatrix);
        }

    }
		
	/// <summary>
	/// Performs the same conversion as the instance Save, but on a list passed in by the caller.
	/// </summary>
	public static void Save(List<Matrix> matrixList)
	{


		foreach (Matrix item in matrixList)
		{
			Debug.Log(item);
			Debug.Log(item.id);
			Debug.Log(item.placeItemMatrix);
		}
		
		List<SerializableMatrix> serializableMatrix = matrixList.Select(matrix => new SerializableMatrix(matrix.placeItemMatrix,matrix.id)).ToList();

		SaveLoadMatrix.Save(serializableMatrix);


	}

    /// <summary>
    /// Converts each grid to a SerializableMatrix carrying its id and passes the whole list to
    /// SaveLoadMatrix.Save.
    /// </summary>
    public void Save()
	{
        Debug.LogError("__________________SAVE");
        Debug.Log(matrixList);
        Debug.Log(matrixList.Count);
		foreach (Matrix item in matrixList)
		{
			Debug.Log(item);
			Debug.Log(item.id);
			Debug.Log(item.placeItemMatrix);
		}
		List<SerializableMatrix> serializableMatrix = matrixList.Select(matrix => new SerializableMatrix(matrix.placeItemMatrix,matrix.id)).ToList();

		SaveLoadMatrix.Save(serializableMatrix);


	}
}
