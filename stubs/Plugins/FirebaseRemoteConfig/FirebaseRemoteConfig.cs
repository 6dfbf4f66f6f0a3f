// Stand-in for Firebase Remote Config: Firebase.RemoteConfig.FirebaseRemoteConfig. Nothing is fetched; it answers its defaults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, object> _defaults = new Dictionary<string, object>();
        private static readonly ConfigInfo _info = new ConfigInfo();

        public static IEnumerable<string> Keys
        {
            get { return _defaults.Keys; }
        }

        public static ConfigInfo Info
        {
            get { return _info; }
        }

        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            _defaults.Clear();
            foreach (var pair in defaults)
            {
                _defaults[pair.Key] = pair.Value;
            }
        }

        public static ConfigValue GetValue(string key)
        {
            object value;
            _defaults.TryGetValue(key, out value);
            return new ConfigValue(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
        }

        /// <summary>
        /// Fetches nothing and marks the fetch failed at once, unlike Firebase, which requests
        /// values from its server.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            _info.SetFailed(FetchFailureReason.Error);
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            return false;
        }
    }
}
