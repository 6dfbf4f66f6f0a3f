using UnityEngine;

namespace Core.PrivacyPolicy
{
    /// <summary>
    /// Stores an integer version in PlayerPrefs under the given key.
    /// </summary>
    public class ConfigurationVerify
    {
        private string _key;

        /// <summary>
        /// Initializes a new instance of the <see cref="Core.PrivacyPolicy.ConfigurationVerify"/> class.
        /// </summary>
        /// <param name="key">Key.</param>
        public ConfigurationVerify(string key)
        {
            _key = key;
        }

        /// <summary>
        /// Determines whether this instance has version.
        /// </summary>
        /// <returns><c>true</c> if this instance has version; otherwise, <c>false</c>.</returns>
        public bool HasVersion()
        {
            return PlayerPrefs.HasKey(_key);
        }

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <returns>The version.</returns>
        private int GetVersion()
        {
            return PlayerPrefs.GetInt(_key);
        }

        /// <summary>
        /// Sets the version.
        /// </summary>
        /// <param name="value">Value.</param>
        public void SetVersion(int value)
        {
            PlayerPrefs.SetInt(_key, value);
        }

        /// <summary>
        /// Compares the version.
        /// </summary>
        /// <returns><c>true</c>, if version was compared, <c>false</c> otherwise.</returns>
        /// <param name="compared">Compared.</param>
        public bool CompareVersion(int compared)
        {
            return HasVersion() && GetVersion() == compared;
        }

        /// <summary>
        /// Cleans the version.
        /// </summary>
        public void CleanVersion()
        {
            // Deleting is skipped when the key is absent.
            if (HasVersion())
            {
                PlayerPrefs.DeleteKey(_key);
            }
        }
    }
}
