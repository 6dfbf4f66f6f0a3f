/*
 * Reloads the currently loaded scene by its build index.
 */
using UnityEngine;

public class Restarter : MonoBehaviour
{
    public void RestartScene()
    {
	    Application.LoadLevel(Application.loadedLevel);
    }
}
