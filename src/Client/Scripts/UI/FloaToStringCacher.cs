/*
 * Caches one-decimal strings of floats and forces a dot separator, so 1.47f becomes "1.5" even
 * where the current culture writes "1,5".
 */
using System.Collections.Generic;

namespace SimpleUI
{
    public class FloaToStringCacher
    {
        static Dictionary<float, string> _cache = new Dictionary<float, string>();

        public static string GetString(float value)
        {
            if (!_cache.ContainsKey(value))
            {
                _cache.Add(value, value.ToString("F1").Replace(",", "."));
            }

            return _cache[value];
        }
    }
}
