/*
 * Loads the sale configuration once, when the singleton wakes. A coroutine requests JSON from the
 * server; on success the text is deserialized, saved to PlayerPrefs and passed out through
 * OnLoadedConfig. On a network error the last saved text is used instead. If none exists, a
 * placeholder config is built whose single sale is inactive and never available, and that path
 * does not raise the event. GetFistConfig then gives callers the first sale or null.
 */
using 
    System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using 
    UnityEngine;


namespace GALMEZA.StoreSale
{
    public class StoreSaleController : SingletonMonoBehaviour<StoreSaleController>
    {
        /// <summary>
        /// Built on each access from ContentManager.SERVER_IP.
        /// </summary>
        private static string URL { get { return ContentManager.SERVER_IP + "/actionConfig"; } }
        /// <summary>
        /// PlayerPrefs key holding the raw JSON of the last successful download.
        /// </summary>
        private const string SALE_CFG = "SALE_CFG";
  
        private string _textConfig;
        private SaleConfigStorage _config;
        [SerializeField]
        private bool _isTest;

        /// <summary>
        /// Raised after a config is deserialized from the server or from PlayerPrefs.
        /// </summary>
        public event Action<SaleConfigStorage> OnLoadedConfig;

        /// <summary>
        /// Length in days of the sale built by CreateMockConfig.
        /// </summary>
        private double _mockDate = 1;

        public SaleConfigStorage ConfigStorage
        {
            get
            {
                return _config;
            }
        }

        /// <summary>
        /// Returns null when no storage exists yet or it has no sales, so callers must check before
        /// use.
        /// </summary>
        public SaleConfig GetFistConfig()
        {
            if (ConfigStorage == null)
            {
                return null;
            }

            if (ConfigStorage.ActionSurvival == null || ConfigStorage.ActionSurvival.Length == 0)
            {
                return null;
            }

            return ConfigStorage.ActionSurvival[0];
        }

        protected override void OnAwake()
        {
            base.OnAwake();

            StartCoroutine(GetSaleConfig());
        }

        private void CreateMockConfig()
        {
            var skusNoPriceInfo = new List<string>()
            {
                "coins100.50", 
                "coins200.50", 
                "coins500.30", 
                "coins1000.50", 
                "coins1000.70", 
                "coins2000.40", 
                "coins2000.60", 
                "coins6000.30", 
                "coins6000.80",
            };

            _config = new SaleConfigStorage();
            _config.ActionSurvival = new SaleConfig[1];
            // Dates are written as day.month.year to match SaleConfig's parser; with _mockDate at
            // 1, the sale runs from today's midnight to tomorrow's.
            string startDate = string.Format("{0}.{1}.{2}", DateTime.Now.Day, DateTime.Now.Month, DateTime.Now.Year);
            string endDate = string.Format("{0}.{1}.{2}", DateTime.Now.AddDays(_mockDate).Day, DateTime.Now.AddDays(_mockDate).Month, DateTime.Now.AddDays(_mockDate).Year);
            _config.ActionSurvival[0] = new SaleConfig(skusNoPriceInfo.PeekRandomItem(), "1", startDate, endDate);
        }

        private void CreateEmptyConfig()
        {
            _config = new SaleConfigStorage();
            _config.ActionSurvival = new SaleConfig[1];

            // Start and end fall on the same day, so IsAvailable is false, and Active is false
            // because of "0".
            string startDate = string.Format("{0}.{1}.{2}", 1, 1, 1970);
            string endDate = string.Format("{0}.{1}.{2}", 1, 1, 1970);
            _config.ActionSurvival[0] = new SaleConfig(
                "coins100.50", 
                "0", 
                startDate, 
                endDate);
        }
  
        private IEnumerator GetSaleConfig()
        {
            Debug.Log("Get sale config started with URL " + URL);
            var www = new WWW(URL);
            yield return www;
            // Any request error falls back to saved data without retrying.
            if (www.error != null)
            {
                GetConfigFromPrefs();
                yield break;
            }

            _textConfig = www.text;
            // A body that is not valid JSON throws here and ends the coroutine before anything is
            // saved or raised.
            _config = JsonConvert.DeserializeObject<SaleConfigStorage>(_textConfig);
            Debug.Log("Get sale config completed. Config is not null : " + (_textConfig != null));
            WriteConfig();
            RaiseOnLoadedConfig();

            www.Dispose();
        }  

        private void RaiseOnLoadedConfig()
        {
            if (OnLoadedConfig != null)
            {
                OnLoadedConfig(_config);
            }
        }

        private void GetConfigFromPrefs()
        {
            string configText = PlayerPrefs.GetString(SALE_CFG, string.Empty);
            if (!string.IsNullOrEmpty(configText))
            {
                _config = JsonConvert.DeserializeObject<SaleConfigStorage>(configText);
                RaiseOnLoadedConfig();
            }
            else
            {
                CreateEmptyConfig();
            }
        }

        private void WriteConfig()
        {
            if (_config != null)
            {
                // Stores the raw response text rather than reserializing _config.
                PlayerPrefs.SetString(SALE_CFG, _textConfig);
            }
        }
    }
}
