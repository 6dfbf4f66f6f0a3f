// Stand-in for the Unity engine: UnityEngine.SystemInfo. Describes the machine the program runs on.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        // Shader model 5.0.
        public static int graphicsShaderLevel { get { return 50; } }

        public static string deviceModel { get { return RuntimeInformation.OSDescription; } }

        // Stable for one machine: a hash of its name and operating system.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + RuntimeInformation.OSDescription));
                    _deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _deviceUniqueIdentifier;
            }
        }
    }
}
