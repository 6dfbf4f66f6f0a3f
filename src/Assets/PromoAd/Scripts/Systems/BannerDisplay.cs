/*
 * Chooses a banner to show and hands it to the view. Candidates come from the loaded configuration
 * and must be active with a positive Percent, reported loaded by the banner loader, and present in
 * the on-disk cache. The candidates are then picked at random, weighted by Percent. Show reads the
 * cached sprite and passes it to the view along with the click and close callbacks.
 */
using GALMEZA.CrossPromo.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GALMEZA.CrossPromo
{
	public class BannerDisplay
	{
		private BannerConfigLoader _configLoader;
		private BannerLoader _bannerLoader;

		private BannerView _view;

		public BannerDisplay(BannerView view, BannerConfigLoader configLoader, BannerLoader bannerLoader)
		{
			_view = view;

			_configLoader = configLoader;
			_bannerLoader = bannerLoader;
		}

		/// <summary>
		/// Reads the loader's current Config on every access, so it reflects the configuration only
		/// once that has been loaded.
		/// </summary>
		private List<BannerInfo> Banners
		{
			get
			{
				return _configLoader.Config.Banners;
			}
		}

		public BannerInfo GetRandomBanner()
		{
			var availableBanners = new List<WeightPair<BannerInfo>>();

			foreach (var bannerData in Banners)
			{
				if (this.CanShowBanner(bannerData))
				{
					// Percent becomes the banner's weight in the random pick. For example, weights
					// 30 and 10 should favour the first banner about three to one.
					availableBanners.Add(bannerData, bannerData.Percent);
				}
			}

			availableBanners.SortByWeights();
			return availableBanners.PeekRandomKey();
		}

		private bool CanShowBanner(BannerInfo bannerData)
		{
			// The checks short-circuit, so the disk cache is only checked for banners that are
			// active and already loaded.
			return this.IsBannerActive(bannerData) && this.IsBannerLoaded(bannerData) && this.IsBannerCached(bannerData);
		}

		private bool IsBannerActive(BannerInfo bannerData)
		{
			return bannerData.Active && bannerData.Percent > 0;
		}

		private bool IsBannerLoaded(BannerInfo bannerData)
		{
			return _bannerLoader.IsBannerLoaded(bannerData.Banner_ID);
		}

		private bool IsBannerCached(BannerInfo bannerData)
		{
			return BannersCache.IsImageCached(bannerData.Banner_ID);
		}

		/// <summary>
		/// A null banner or an empty Banner_ID makes the banner unusable, because the ID is the key
		/// for both the loader and the file cache.
		/// </summary>
		public bool IsBannerInfoInvalid(BannerInfo banner)
		{
			return banner == null || string.IsNullOrEmpty(banner.Banner_ID);
		}

		/// <summary>
		/// Returns false and leaves the view untouched when the banner is invalid or its cached
		/// sprite cannot be read.
		/// </summary>
		public bool Show(BannerInfo banner, Action<BannerInfo> clickCallback, Action<BannerInfo> closeCallback)
		{
			if (this.IsBannerInfoInvalid(banner))
			{
				return false;
			}

			Sprite bannerSprite;
			bool loaded = BannersCache.GetSprite(banner.Banner_ID, out bannerSprite);

			if (loaded)
			{
				this.Show(bannerSprite, banner, clickCallback, closeCallback);
			}

			return loaded;
		}

		public void Show(Sprite sprite, BannerInfo banner, Action<BannerInfo> clickCallback, Action<BannerInfo> closeCallback)
		{
			// The callbacks are attached to whatever the view's Show returns, so they apply to the
			// banner now being displayed.
			_view.Show(sprite, banner).OnClick(clickCallback).OnClose(closeCallback);
		}

	}
}
