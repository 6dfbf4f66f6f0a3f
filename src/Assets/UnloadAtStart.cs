using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Used for unload loadingScene after standard dront start him
/// </summary>
public class UnloadAtStart : MonoBehaviour {

	void Start ()
	{
		// The name must match the loaded scene's name exactly.
		SceneManager.UnloadScene("loadingScene");
	}
}
