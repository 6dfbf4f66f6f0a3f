/*
 * While enabled, listens for the player-start event and, when MySingleton.isNewGame is set, adds
 * the NewGameCutscene scene on top of the loaded scene.
 */
using UnityEngine;
using GALMEZA.Patterns;
using UnityEngine.SceneManagement;

namespace Cutscenes
{
	public class CutscenesController : Singleton<CutscenesController> 
	{
		AbstractCutscene _currentCutscene;

		void OnEnable()
		{
			PlayerStats.playerStart += OnPlayerStartHandler;
		}

		void OnDisable()
		{
			PlayerStats.playerStart -= OnPlayerStartHandler;
		}

		private void OnPlayerStartHandler ()
		{
			if (MySingleton.isNewGame)
			{
				SceneManager.LoadScene ("NewGameCutscene", LoadSceneMode.Additive);
			}
		}
	}
}
