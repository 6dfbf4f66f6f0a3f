using System;

namespace Core.PrivacyPolicy
{
    /// <summary>
    /// The privacy policy in force: its version.
    /// </summary>
    [Serializable]
    public class PrivacyPolicyConfig
    {
        public int Version;
    }
}
