/*
 * Tells whether the active scene's name matches exactly, using a case-sensitive ordinal
 * comparison.
 */
using UnityEngine.SceneManagement;

namespace HelperSystem
{
    public class ScenesHelper : SingletonMonoBehaviour<ScenesHelper>
    {
        public bool IsSceneActive(string sceneName)
        {
            return SceneManager.GetActiveScene().name == sceneName;
        }
    }
}
