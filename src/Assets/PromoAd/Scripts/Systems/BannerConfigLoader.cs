/*
 * Loads the cross-promo banner configuration in one of two ways: read at once from a TextAsset in
 * Resources, or downloaded by a coroutine. Both report the result through the same callback. Both
 * paths end in Parse, which replaces Config only on success, so a failed load keeps any earlier
 * Config.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

namespace GALMEZA.CrossPromo
{
    // The banners' configuration: downloaded from its URL, or read from the game's resources when set to.
    public class BannerConfigLoader
    {
        private readonly string _configURL;
        private readonly bool _useLocalConfig;
        private readonly string _localConfigPath;

        public BannersConfig Config { get; private set; }

        public BannerConfigLoader(string configURL, bool useLocalConfig, string localConfigPath)
        {
            _configURL = configURL;
            _useLocalConfig = useLocalConfig;
            _localConfigPath = localConfigPath;
        }

        public void Load(Action<bool> callback)
        {
            // On the local path the callback runs before Load returns; on the download path it
            // runs in a later frame.
            if (_useLocalConfig)
            {
                var asset = Resources.Load<TextAsset>(_localConfigPath);
                // A missing asset passes null to Parse, which reports false.
                callback(Parse(asset != null ? asset.text : null));
            }
            else
            {
                StaticCoroutine.DoCoroutine(Download(callback));
            }
        }

        private IEnumerator Download(Action<bool> callback)
        {
            var www = new WWW(_configURL);
            yield return www;
            // A network error reports false without trying to parse anything.
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Promo config is not loaded: " + www.error);
                callback(false);
                yield break;
            }
            callback(Parse(www.text));
        }

        private bool Parse(string json)
        {
            try
            {
                var config = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<BannersConfig>(json);
                // Empty text, or a config without a Banners list, counts as a failure.
                if (config == null || config.Banners == null)
                {
                    return false;
                }
                Config = config;
                return true;
            }
            catch (JsonException e)
            {
                Debug.Log("Promo config is not read: " + e.Message);
                return false;
            }
        }
    }
}
