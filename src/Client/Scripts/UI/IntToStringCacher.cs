/*
 * Caches int-to-string conversions. The static constructor prefills 0 through 100, and other
 * values are added on demand. The float overload truncates toward zero first, so 7.9f gives "7"
 * and -0.5f gives "0".
 */
using System.Collections.Generic;

namespace SimpleUI
{
    public class IntToStringCacher
    {
        private static Dictionary<int, string> _cache;

        static IntToStringCacher()
        {
            _cache = new Dictionary<int, string>();

            for (int i = 0; i <= 100; i++)
            {
                _cache.Add(i, i.ToString());
            }
        }

        public static string GetString(int value)
        {
            if (!_cache.ContainsKey(value))
            {
                _cache.Add(value, value.ToString());
            }

            return _cache[value];
        }

        public static string GetString(float value)
        {
            return GetString((int)value);
        }

    }
}
