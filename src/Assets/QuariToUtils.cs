/*
 * Static helpers for ad requests: the device's IPv4 address, values ordered by key for signing,
 * MD5 hex digests, Base64 text, random tokens, and store links built from bare bundle ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace PelteTra.Unity.Api
{
    public static class QuariToUtils
    {
        private const string GooglePlayPrefix = "https://play.google.com/store/apps/details?id=";
        private const string AppStorePrefix = "https://itunes.apple.com/app/";

        // The device's own address on its network, as the ad network logs it.
        public static string LocalIPAddress()
        {
            foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Interfaces that are down or loopback are skipped. The first IPv4 unicast address
                // among the rest is returned.
                if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                foreach (var address in ni.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        return address.Address.ToString();
                    }
                }
            }
            // With no such interface, the loopback address is returned rather than null.
            return IPAddress.Loopback.ToString();
        }

        // The values ordered by their keys: the signed part of a request.
        public static string[] DictToSortArray(Dictionary<string, string> dict)
        {
            // Ordinal comparison keeps the order independent of culture. Keys "b" and "a" with
            // values 2 and 1 give [1, 2].
            return dict.OrderBy(n => n.Key, StringComparer.Ordinal).Select(n => n.Value).ToArray();
        }

        public static string Md5Sum(string text)
        {
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
                // Each hash byte becomes two lowercase hex digits, so the result is 32 characters
                // long.
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        public static string ToBase64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string GenerateToken()
        {
            // The "N" format gives 32 hex digits with no hyphens.
            return Guid.NewGuid().ToString("N");
        }

        // A link is a store link already, or the bundle id of the advertised app.
        public static string ConvertURLToGoogle(string link)
        {
            return IsUrl(link) ? link : GooglePlayPrefix + link;
        }

        public static string ConvertURLToIOS(string link)
        {
            return IsUrl(link) ? link : AppStorePrefix + link;
        }

        private static bool IsUrl(string link)
        {
            // A null or empty link counts as a URL, so it is returned unchanged rather than
            // prefixed. Any text containing "://" is also left alone.
            return string.IsNullOrEmpty(link) || link.Contains("://");
        }
    }

}
