/*
 * Waits for the app's JSON to be verified, then fetches the promo settings file from the content
 * server. From those settings it builds one PromoDirector and passes its load, show and close
 * results on as static events. A failed verification, a failed download, unreadable JSON or
 * settings missing either server each end in OnBannerLoad(false). Once the director exists, later
 * verification events are ignored.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace GALMEZA.CrossPromo
{
    /// <summary>
    /// The cross-promotion at the game's start: once the app's settings came, reads the promo's settings from the
    /// content server (its config's address, its statistics and banners servers), loads the promo and shows a
    /// banner; tells whether it loaded, showed and closed.
    /// </summary>
    public class BannerController : MonoBehaviour
    {
        private const string SETTINGS_FILE = "Promo/PromoSettings";

        public static event Action<bool> OnBannerLoad;
        public static event Action<bool> OnBannerShow;
        public static event Action OnBannerClosed;

        private PromoDirector _director;

        [Serializable]
        private sealed class PromoSettings
        {
            public string ConfigUrl;
            public JsonCollection StatisticServer;
            public JsonCollection BannersServer;
        }

        private void OnEnable()
        {
            Verify.OnJsonLoaded += OnJsonLoadedHandler;
        }

        private void OnDisable()
        {
            Verify.OnJsonLoaded -= OnJsonLoadedHandler;
        }

        private void OnJsonLoadedHandler(bool isLoaded)
        {
            // Checked before the success flag, so after a director is built even a failed
            // verification reports nothing more.
            if (_director != null)
            {
                return;
            }
            if (!isLoaded)
            {
                RaiseOnBannerLoad(false);
                return;
            }
            // The settings file is requested by query string on the content server. A download
            // error is reported as a failed load.
            StartCoroutine(Base.WWWLoad(ContentManager.SERVER_IP + "/?file=" + SETTINGS_FILE, error => RaiseOnBannerLoad(false), null, OnSettingsLoaded));
        }

        private void OnSettingsLoaded(string text)
        {
            PromoSettings settings;
            try
            {
                settings = JsonConvert.DeserializeObject<PromoSettings>(text);
            }
            catch (JsonException)
            {
                settings = null;
            }
            // A JSON error is treated like missing settings. ConfigUrl is not checked here, only
            // the two servers.
            if (settings == null || settings.StatisticServer == null || settings.BannersServer == null)
            {
                RaiseOnBannerLoad(false);
                return;
            }

            _director = new PromoDirector(false, settings.ConfigUrl, null, settings.StatisticServer, settings.BannersServer);
            _director.SubscribeOnLoad(RaiseOnBannerLoad);
            _director.SubscribeOnShow(RaiseOnBannerShow);
            _director.SubscribeOnClose(RaiseOnBannerClosed);
            // The callbacks are subscribed before LoadAndShow, so a result it reports at once
            // still reaches the events.
            _director.LoadAndShow();
        }

        /// <summary>
        /// Each raise checks for listeners first, since a static event with no subscribers is null.
        /// </summary>
        private static void RaiseOnBannerLoad(bool isLoaded)
        {
            if (OnBannerLoad != null)
            {
                OnBannerLoad(isLoaded);
            }
        }

        private static void RaiseOnBannerShow(bool isShown)
        {
            if (OnBannerShow != null)
            {
                OnBannerShow(isShown);
            }
        }

        private static void RaiseOnBannerClosed()
        {
            if (OnBannerClosed != null)
            {
                OnBannerClosed();
            }
        }
    }
}
