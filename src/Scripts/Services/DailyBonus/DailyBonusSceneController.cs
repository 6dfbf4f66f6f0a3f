/*
 * Loads the daily bonus scene additively whenever the stored show flag is set. It checks once on
 * enable, to catch a flag saved earlier, and again on each flag change while enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GALMEZA.Services.DailyBonus
{
    public class DailyBonusSceneController : MonoBehaviour
    {
        private const string SCENE_NAME = "Daily Bonus";

        #region Unity API
        private void OnEnable()
        {
            DailyBonusData.OnShowStateChanged += CheckDailyBonusState;
            CheckDailyBonusState();
        }

        private void OnDisable()
        {
            DailyBonusData.OnShowStateChanged -= CheckDailyBonusState;
        } 
        #endregion

        /// <summary>
        /// Проверить состояние ежедневного бонуса
        /// </summary>
        private void CheckDailyBonusState()
        {
            if (!DailyBonusData.IsNeedToShow)
            {
                return;
            }

            // Skips loading when the scene is already open, so repeated flag changes do not stack
            // extra copies of it.
            if (!SceneManager.GetSceneByName(SCENE_NAME).isLoaded)
            {
                SceneManager.LoadScene(SCENE_NAME, LoadSceneMode.Additive);
            }
        }
    }
}
