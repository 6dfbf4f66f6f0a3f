/*
 * Owns the one BannerObject handed to every caller and drives it through load, show, click and
 * close. Each network step is asynchronous: its callback copies results into the shared object and
 * fires that object's one-shot handlers. Closing starts a new load, and a show with nothing loaded
 * reports failure and also starts a load.
 */
using UnityEngine;

namespace PelteTra.Unity.Api
{
	public static class QuariToBannerCache
	{
		
		/// <summary>
		/// The same instance is returned from every call and overwritten in place, so handlers
		/// registered on it before a reload still fire when the reload finishes.
		/// </summary>
		private static BannerObject loadingAds = new BannerObject();

		public static bool HasCache()
		{
			return loadingAds.isInit;
		}

		public static BannerObject Load()
		{
			QuariToBannerDownloader.Load(LoadCallback);
			return loadingAds;
		}

		private static void LoadCallback(BannerObject result)
		{
			if (!result.isInit) 
			{
				loadingAds.Set(null);
				loadingAds.Loaded (false);
			}
			else
			{
				loadingAds.Set(result);
				loadingAds.Loaded (true);
			}
		}

		public static BannerObject Show()
		{
			if (loadingAds.isInit) 
				QuariToBannerShow.Show (loadingAds, ShowCallback);
			else
			{
				loadingAds.Show (false);
				Load ();
			}
			return loadingAds;
		}

		private static void ShowCallback(QuariToBannerShowRequestData result)
		{
			if (result.success) 
			{
				loadingAds.token = result.token;
				loadingAds.Show (true);

                QuariToCanvas.instance.Show(loadingAds);
			}
			else 
			{
				loadingAds.Show (false);
			}
		}

		public static void Click(QuariToBannerClickInfo clickInfo)
		{
			QuariToBannerClick.ClickBanner (loadingAds, clickInfo, ClickCallback);
		}

		private static void ClickCallback(QuariToBannerClickRequestData result)
		{
			loadingAds.Click ();
			Hide ();
		}

		public static void Close()
		{
			loadingAds.Close ();
			Load ();
		}

		public static void Hide()
		{
            QuariToCanvas.instance.Hide();
		}
	}

}
