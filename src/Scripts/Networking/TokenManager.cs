/*
 * Persists a network token in PlayerPrefs: the static constructor loads it, and the setter stores
 * it, writes PlayerPrefs to disk and reports it through AnalManager.TokenInfo.
 */
using Anal;
using UnityEngine;

namespace Networking
{
    public class TokenManager
    {
        private static string _token;
        private const string PlayerPrefsTokenName = "NetworkToken";
        public TokenManager()
        {
            
        }
        static TokenManager()
        {
            _token = PlayerPrefs.GetString(PlayerPrefsTokenName, string.Empty);
        }

        public static string Token
        {
            get { return _token; }
            set
            {
                _token = value;
                PlayerPrefs.SetString(PlayerPrefsTokenName, value);
                PlayerPrefs.Save();
                AnalManager.TokenInfo(value);
            }
        }

        public static void Reset()
        {
            // Deletes only the stored copy; the in-memory token keeps its value until Token is
            // set.
            if (PlayerPrefs.HasKey(PlayerPrefsTokenName))
                PlayerPrefs.DeleteKey(PlayerPrefsTokenName);
        }
    }
}
