/*
 * Fills the daily bonus scene. Start sends a DevToDev display event with the current day,
 * configures each day view and shows the wallet's gold. Closing, receiving and opening the store
 * all finish by marking the bonus as not needing to be shown and unloading the "Daily Bonus"
 * scene.
 */
using GALMEZA.Services.DailyBonus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameUI.DailyBonus
{
    public class DailyBonusUIController : MonoBehaviour
    {
        private const string localizationBaseKey = "day";
        private const string SCENE_NAME = "Daily Bonus";


        [SerializeField]
        private DailyBonusContentView[] _views;
        [SerializeField]
        private Text _coinsLabel;
        
        private void Start()
        {
            SetViews();

            _coinsLabel.text = Wallet.Instance.Gold.ToString();
        }

        private void SetViews()
        {
            DevToDev.CustomEventParams customParams = new DevToDev.CustomEventParams();
            // The analytics parameter reuses "day" as its name, with the current day as its value.
            customParams.AddParam(localizationBaseKey, DailyBonusData.CurrentDay);
            DevToDev.Analytics.CustomEvent("Daily bonus display", customParams);

            // View i gets the title key "day" + (i + 1) and balance i, and is marked received when
            // i < CurrentDay. Example: with CurrentDay 3, views 0 to 2 (day1 to day3) show as
            // received.
            for (int i = 0; i < _views.Length; i++)
            {
                _views[i].
                    SetTitle(localizationBaseKey + (i + 1).ToString()).
                    SetCost(DailyBonusData.GetBalance(i)).
                    SetState(i < DailyBonusData.CurrentDay);
            }
        }

        public void Btn_close()
        {
            // When CurrentDay exceeds 6, the day cycle is cleared before the scene closes.
            if(DailyBonusData.CurrentDay > 6)
            {
                DailyBonusData.ClearDay();
            }

            DailyBonusData.SetNeedToShowState(false);

            SceneManager.UnloadScene(SCENE_NAME);
        }

        /// <summary>
        /// Receiving does nothing beyond closing here.
        /// </summary>
        public void Btn_recieve()
        {
            Btn_close();
        }

        public void Btn_openStore()
        {
            // If a ShopButton object exists, its Button's onClick is invoked as if it had been
            // pressed. The bonus scene then closes either way.
            GameObject obj = GameObject.Find("ShopButton");
            if (obj != null)
            {
                var btn = obj.GetComponent<Button>();
                btn.onClick.Invoke();
            }

            Btn_close();
        }
    }

}
