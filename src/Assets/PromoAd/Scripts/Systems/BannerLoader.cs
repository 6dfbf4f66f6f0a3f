/*
 * Load starts a coroutine that walks the configured banners and skips inactive ones. It reuses a
 * cached image only when the stored version matches the config, and downloads the rest from the
 * server. The set of loaded ids answers IsBannerLoaded. CleanUnused checks cached file names
 * against the config's ids, dropping both the file and the id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GALMEZA.CrossPromo
{
    // Downloads the configured banners' images into the cache. A cached image is kept while the configuration's
    // version stays the same; a new version downloads them again.
    public class BannerLoader
    {
        private readonly BannerConfigLoader _configLoader;
        private readonly string _serverAddress;
        /// <summary>
        /// Ids of banners whose image is in the cache. LoadAll fills it and CleanUnused prunes it.
        /// </summary>
        private readonly HashSet<string> _loaded = new HashSet<string>();

        public BannerLoader(BannerConfigLoader configLoader, string serverAddress)
        {
            _configLoader = configLoader;
            _serverAddress = serverAddress;
        }

        public void Load(Action callback)
        {
            StaticCoroutine.DoCoroutine(LoadAll(callback));
        }

        public bool IsBannerLoaded(string bannerID)
        {
            return _loaded.Contains(bannerID);
        }

        // Removes from the cache the images of banners that the configuration no longer holds.
        public void CleanUnused()
        {
            var used = new HashSet<string>();
            foreach (var banner in _configLoader.Config.Banners)
            {
                used.Add(banner.Banner_ID);
            }

            foreach (var cached in BannersCache.GetCachedFilesNames())
            {
                if (!used.Contains(cached))
                {
                    BannersCache.RemoveImageFromCache(cached);
                    _loaded.Remove(cached);
                }
            }
        }

        private IEnumerator LoadAll(Action callback)
        {
            var config = _configLoader.Config;
            // True when the saved version for this application equals the config's version.
            // Without it every active banner is downloaded again.
            var sameVersion = ConfigurationVerify.CompareVersion(config.Version, config.Application_ID);
            var allLoaded = true;

            foreach (var banner in config.Banners)
            {
                if (!banner.Active)
                {
                    continue;
                }
                if (sameVersion && BannersCache.IsImageCached(banner.Banner_ID))
                {
                    _loaded.Add(banner.Banner_ID);
                    continue;
                }

                // The image URL is the server address, a slash, then the banner's file name.
                var www = new WWW(_serverAddress + "/" + banner.Banner_File);
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    Debug.Log("Promo banner " + banner.Banner_ID + " is not loaded: " + www.error);
                    // The other banners still load. Leaving allLoaded false keeps the old version
                    // saved, so the next load fetches again every banner not served from the
                    // cache.
                    allLoaded = false;
                    continue;
                }
                BannersCache.CacheImage(banner.Banner_ID, www.texture);
                _loaded.Add(banner.Banner_ID);
            }

            if (allLoaded)
            {
                ConfigurationVerify.SaveConfiguration(config.Version, config.Application_ID);
            }
            // The callback runs even when some downloads failed.
            callback();
        }
    }
}
