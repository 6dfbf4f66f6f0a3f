namespace Advertise
{
    using UnityEngine;
    using UnityEngine.Advertisements;
    using Core.PrivacyPolicy;
    using System;
    using System.Collections.Generic;
    using UnityEngine.Purchasing;
    using GameItems;
    using GALMEZA.CrossPromo;

    public class AdvertiseService : SingletonMonoBehaviour<AdvertiseService>
    {
        private const bool TEST_MODE = false;
        public const bool SHOW_ON_START = true;

        private const string GAME_ID = "YOUR_ANDROID_GAME_ID";
        private const string GAME_ID_PRO = "YOUR_ANDROID_PRO_GAME_ID";
        private const string GAME_ID_IOS = "YOUR_IOS_GAME_ID";
        private const string DISABLE_ADS_PRODUCT_KEY = "disable_ads";
        private const string PAUSE_PLACEMENT_ID = "pause";
        private const string SHOW_ON_START_PLACEMENT_ID = "mainmenu";
        private const int AD_REWARD = 5;

        private bool _ignoreADAfterPause;
        private bool _ignoreADAfterRateUs;
        private DateTime _pauseTime;
        private bool _isPromoLoaded;
        private readonly List<RewardType> _proExceptions = new List<RewardType>();

        private PrivacyPolicyController _privacyPolicyController;

        public event Action<RewardType> OnRewardRecieved;

        protected override void OnAwake()
        {
            base.OnAwake();
            _privacyPolicyController = FindObjectOfType<PrivacyPolicyController>();
        }
        
        #region EntryPoints

        private void Start()
        {
            if (!Advertisement.isSupported)
            {
                return;
            }

#if UNITY_IOS
            const string gameId = GAME_ID_IOS;
#else
            const string gameId = GAME_ID;
#endif
            Debug.LogFormat("Advertisement initialized to: {0}. Test mode is {1}", gameId, TEST_MODE);
            Advertisement.Initialize(gameId, TEST_MODE);
            Debug.LogFormat("Advertisement initialized {0} for {1}", Advertisement.isInitialized, Advertisement.gameId);
        }

        public void ShowSkipableAds(string placementID)
        {
            if (!_privacyPolicyController.IsAgreementConfirmed)
            {
                return;
            }

            Debug.Log("ShowSkipableAds for : " + placementID);

            if (UM_InAppPurchaseManager.Client.IsProductPurchased(DISABLE_ADS_PRODUCT_KEY))
            {
                Debug.Log("No ads because purchased: " + DISABLE_ADS_PRODUCT_KEY);
                return;
            }

            Debug.Log("Advertisement is ready for " + placementID + " " + Advertisement.IsReady(placementID));

            if (Advertisement.IsReady(placementID))
            {
                Advertisement.Show(placementID);
            }
        }

        private void OnEnable()
        {
            BannerController.OnBannerLoad += OnBannerLoadHandler;
            BannerController.OnBannerShow += OnBannerShowHandler;
            BannerController.OnBannerClosed += OnBannerClosedHandler;
        }

        private void OnDisable()
        {
            BannerController.OnBannerLoad -= OnBannerLoadHandler;
            BannerController.OnBannerShow -= OnBannerShowHandler;
            BannerController.OnBannerClosed -= OnBannerClosedHandler;
        }


        #endregion

        #region CallBacks

        private void OnBannerClosedHandler()
        {
            ShowSkipableAds(SHOW_ON_START_PLACEMENT_ID);
        }

        private void OnBannerShowHandler(bool isSuccess)
        {
            if (_isPromoLoaded && !isSuccess)
            {
                ShowSkipableAds(SHOW_ON_START_PLACEMENT_ID);
            }
        }

        private void OnBannerLoadHandler(bool isLoaded)
        {
            _isPromoLoaded = isLoaded;

            if (!isLoaded)
            {
                ShowSkipableAds(SHOW_ON_START_PLACEMENT_ID);
            }
        }

        #endregion

        #region IgnoreMethods

        private float GetRandomPauseTime()
        {
            const float MIN_VALUE = 5f;
            const float MAX_VALUE = 15f;
            return UnityEngine.Random.Range(MIN_VALUE, MAX_VALUE);
        }

        #endregion

        #region PublicMethods

        public void SetIgnoreADAfterRateUs(bool state)
        {
            _ignoreADAfterRateUs = state;
        }

        public void SetIgnoreADAfterPause(bool state)
        {
            _ignoreADAfterPause = state;
        }

        #endregion

        #region SystemEvents

        private void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                _pauseTime = DateTime.Now;
            }
            else
            {
                if (_ignoreADAfterPause || _ignoreADAfterRateUs)
                {
                    SetIgnoreADAfterRateUs(false);
                    return;
                }

                if ((DateTime.Now - _pauseTime).TotalSeconds >= GetRandomPauseTime())
                {
                    ShowSkipableAds(PAUSE_PLACEMENT_ID);
                }
            }
        }

        #endregion

        #region CallBacks
        public void ShowRewardedVideo(RewardType type, string placementID)
        {
            ShowRewardedVideo(type, placementID, GetCallback(type));
        }

        /// <summary>
        /// For Custom CallBacks
        /// </summary>
        public void ShowRewardedVideo(RewardType type, string placementID, Action<ShowResult> callBack)
        {
            if (!_privacyPolicyController.IsAgreementConfirmed)
            {
                return;
            }

            Debug.Log("Try ShowRewardedVideo for : " + placementID);

            if (Advertisement.IsReady(placementID))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = callBack;
                Advertisement.Show(placementID, options);
            }
        }

        public Action<ShowResult> GetCallback(RewardType typeID)
        {
            switch (typeID)
            {
                case RewardType.NONE: return NoneCallback;
                case RewardType.ADD_GOLD: return AddGoldCallback;
                case RewardType.HEAL_UP: return HealUpCallback;
                case RewardType.SKIP_CRAFT: return SkipCraftCallback;
                case RewardType.ADD_RESOURCES: return AddResCallback;
                case RewardType.PLAYER_RESPAWN: return RespCallback;
                case RewardType.PET_FOX: return PetFoxCallback;
                default: return null;
            }
        }

        private void NoneCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished: Debug.Log("Null Reward"); break;
            }
        }

        private void AddGoldCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("AddGold");
                    Wallet.Instance.AddGold(AD_REWARD);
                    DevToDev.Analytics.CurrencyAccrual(AD_REWARD, "coins", DevToDev.AccrualType.Earned);
                    RaiseOnRewardRecieved(RewardType.ADD_GOLD);
                    break;
            }
        }

        private void HealUpCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("HEAL_UP");
                    PlayerStats.instance.HealUp();
                    RaiseOnRewardRecieved(RewardType.HEAL_UP);
                    break;
            }
        }

        private void SkipCraftCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("SKIP_CRAFT");
                    CraftManager.instance.Skip();
                    DevToDev.Analytics.CustomEvent("Instant craft for ads");
                    GALMEZA.Patterns.Singleton<SimpleBanner>.Instance.Show();
                    RaiseOnRewardRecieved(RewardType.SKIP_CRAFT);
                    break;
            }
        }

        private void AddResCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("ADD_RESOURCES");
                    CraftManager.instance.AddNessesaryItems();
                    GALMEZA.Patterns.Singleton<SimpleBanner>.Instance.Show();
                    RaiseOnRewardRecieved(RewardType.ADD_RESOURCES);
                    break;
            }
        }

        private void RespCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("PLAYER_RESPAWN");
                    PlayerStats.instance.SetDefaultStats();
                    PlayerStats.instance.SetDefaultPosition();
                    SaveController.instance.GameOver(false);
                    RaiseOnRewardRecieved(RewardType.PLAYER_RESPAWN);
                    break;
            }
        }

        private void PetFoxCallback(ShowResult result)
        {
            switch (result)
            {
                case ShowResult.Finished:
                    Debug.Log("Pet delegate not exist");
                    RaiseOnRewardRecieved(RewardType.PET_FOX);
                    break;
            }
        }

        private void RaiseOnRewardRecieved(RewardType type)
        {
            if (OnRewardRecieved != null)
            {
                OnRewardRecieved(type);
            }
        }

        #endregion
    }
}
