/*
 * Initialize reads the policy's JSON once. The agreement check then compares that version with the
 * one stored under a fixed key, and LoadAndShow passes the result to the subscribers.
 */
using System;
using UnityEngine;

namespace Core.PrivacyPolicy
{
    /// <summary>
    /// Reads the privacy policy in force (from the server's config, else from the game's resources) and tells
    /// whether the player agreed to that version of it.
    /// </summary>
    public sealed class PrivacyPolicyDirector
    {
        private const string AGREEMENT_KEY = "PrivacyPolicy.AgreedVersion";

        private readonly ConfigurationVerify _agreement = new ConfigurationVerify(AGREEMENT_KEY);
        private PrivacyPolicyConfig _config;
        private Action<bool> _onAgreement;

        public bool IsAgreementConfirmed
        {
            // False before Initialize, and whenever no policy text was found.
            get { return _config != null && _agreement.CompareVersion(_config.Version); }
        }

        public void Initialize(string policyConfig, string policyConfigPath, string agreementConfigPath = null)
        {
            // Text passed in wins; the resource is loaded only when that text is empty and a path
            // is given.
            if (string.IsNullOrEmpty(policyConfig) && !string.IsNullOrEmpty(policyConfigPath))
            {
                var asset = Resources.Load<TextAsset>(policyConfigPath);
                policyConfig = asset != null ? asset.text : null;
            }
            _config = string.IsNullOrEmpty(policyConfig) ? null : JsonUtility.FromJson<PrivacyPolicyConfig>(policyConfig);
        }

        public void Subscribe(Action<bool> onAgreement)
        {
            // Removing before adding means a handler subscribed twice is still called once.
            _onAgreement -= onAgreement;
            _onAgreement += onAgreement;
        }

        public void LoadAndShow()
        {
            // With no subscribers the check is not run at all.
            if (_onAgreement != null)
            {
                _onAgreement(IsAgreementConfirmed);
            }
        }
    }
}
