/*
 * Coordinates cross-promo banners across the config loader, banner loader, banner display and
 * statistics sender. LoadAndShow and LoadPromo both load the config. The handler records the
 * result, fires the load callback and, on success, loads banners and shows one if requested.
 * ShowBanner picks a random banner and shows it with click and close handlers. It then reports the
 * show result, sends a show statistic on success and has the loader clean unused banners. Each
 * Subscribe method holds one callback and replaces the previous one.
 */
using UnityEngine;
using GALMEZA.CrossPromo.Statistic;
using GALMEZA.CrossPromo.UI;

namespace GALMEZA.CrossPromo
{
	public class PromoDirector
	{
		private BannerConfigLoader _configLoader;
		private BannerLoader _bannerLoader;
		private PromoStatistic _statistics;
		private BannerDisplay _display;

		private System.Action<bool> _loadConfigCallback;
		private System.Action<bool> _showCallback;
		private System.Action _closeCallback;

		public bool IsConfigLoaded;

		public bool BannersLoaded;

		public PromoDirector (bool useLocalConfig, 
								string configURL, 
								string localConfigPath, 
							    JsonCollection statServer,
								JsonCollection bannersServer)
		{
			_configLoader = new BannerConfigLoader (configURL, useLocalConfig, localConfigPath);
			// The banner server address is built from the configured IP and the port number as
			// text.
			_bannerLoader = new BannerLoader (_configLoader, WebLoadingConstants.GetServerIP(bannersServer.IPAdress,bannersServer.Port.ToString ()));
			// PromoStatistic opens its socket during construction, so building this object also
			// attempts the connection.
			_statistics = new PromoStatistic (statServer.IPAdress, statServer.Port);
			// Uses the first BannerView found in the scene; if none exists, null is passed to the
			// display.
			_display = new BannerDisplay (Object.FindObjectOfType<BannerView> (), _configLoader, _bannerLoader);
		}

		public void LoadAndShow()
		{
			LoadConfig (x => LoadConfigHandler(x, true));
		}

		public void LoadPromo()
		{
			LoadConfig (x => LoadConfigHandler (x, false));
		}

		private void LoadConfig(System.Action<bool> callback)
		{
			_configLoader.Load (callback);
		}
		 
		private void LoadBanners(System.Action callback)
		{
			_bannerLoader.Load (callback);
		}

		private void LoadConfigHandler(bool isSuccess, bool showAfterLoad)
		{
			IsConfigLoaded = isSuccess;

			// The load callback fires for failures too, and before any banners are loaded.
			SendLoadCallback (isSuccess);

            if (isSuccess)
			{
                LoadBanners(() =>
                {
                    // BannersLoaded is set only here and is never reset.
                    BannersLoaded = true;

                    if (showAfterLoad)
                    {
                        ShowBanner();
                    }
                });
			}
		}

		/// <summary>
		/// ShowBanner can be called directly; it does not check BannersLoaded.
		/// </summary>
		public void ShowBanner()
		{
			var banner = _display.GetRandomBanner();
			var isSuccess = _display.Show (banner, ViewClickHandler, ViewCloseHandler);

			SendShowCallback (isSuccess);

			if (isSuccess) 
			{
				SendStatisticsShow (banner);
			}

			// Cleanup runs after every show attempt, whether or not the banner was shown.
			_bannerLoader.CleanUnused ();
		}

		#region Statistics

		private void SendStatisticsShow(BannerInfo banner)
		{
			var config = _configLoader.Config;

			_statistics.SendShow (config.Version, config.Application_ID, banner.Banner_ID);
		}

		private void ViewClickHandler(BannerInfo banner)
		{
			// A click first opens the banner link and then sends the click statistic.
			Application.OpenURL (banner.Banner_Link);

			SendStatisticsClick (banner);
		}

		private void ViewCloseHandler(BannerInfo banner)
		{
			SendCloseCallback ();
		}

		private void SendStatisticsClick(BannerInfo banner)
		{
			var config = _configLoader.Config;

			_statistics.SendClick (config.Version, config.Application_ID, banner.Banner_ID);
		}

		#endregion

		#region Handlers

		/// <summary>
		/// Plain assignment, so a later call replaces the earlier callback rather than adding to
		/// it.
		/// </summary>
		public void SubscribeOnLoad(System.Action<bool> loadCallback)
		{
			_loadConfigCallback = loadCallback;
		}

		public void SubscribeOnClose(System.Action closeCallback)
		{
			_closeCallback = closeCallback;
		}

		public void SubscribeOnShow(System.Action<bool> showCallback)
		{
			_showCallback = showCallback;
		}

		#endregion

		#region Callbacks

		private void SendLoadCallback(bool isSuccess)
		{
			if (_loadConfigCallback != null) 
			{
				_loadConfigCallback (isSuccess);
			}
		}

		private void SendCloseCallback()
		{
			if (_closeCallback != null) 
			{
				_closeCallback ();
			}
		}

		private void SendShowCallback(bool isSuccess)
		{
			if (_showCallback != null) 
			{
				_showCallback (isSuccess);
			}
		}
		#endregion
	}
}
