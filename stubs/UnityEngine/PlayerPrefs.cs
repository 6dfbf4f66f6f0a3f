// Stand-in for the Unity engine: UnityEngine.PlayerPrefs (kept in PlayerPrefs.json in Application.persistentDataPath).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        private const string FileName = "PlayerPrefs.json";

        private static readonly object _lock = new object();
        private static Store _store;
        private static bool _dirty;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    string path = FilePath;
                    _store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                    _store = _store ?? new Store();
                }
                return _store;
            }
        }

        public static bool HasKey(string key)
        {
            lock (_lock)
            {
                Store data = Data;
                return data.Ints.ContainsKey(key) || data.Floats.ContainsKey(key) || data.Strings.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Store data = Data;
                _dirty |= data.Ints.Remove(key) | data.Floats.Remove(key) | data.Strings.Remove(key);
            }
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                return Data.Ints.TryGetValue(key, out int value) ? value : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            lock (_lock)
            {
                Store data = Data;
                data.Floats.Remove(key);
                data.Strings.Remove(key);
                data.Ints[key] = value;
                _dirty = true;
            }
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            lock (_lock)
            {
                return Data.Floats.TryGetValue(key, out float value) ? value : defaultValue;
            }
        }

        public static void SetFloat(string key, float value)
        {
            lock (_lock)
            {
                Store data = Data;
                data.Ints.Remove(key);
                data.Strings.Remove(key);
                data.Floats[key] = value;
                _dirty = true;
            }
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                return Data.Strings.TryGetValue(key, out string value) ? value : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            lock (_lock)
            {
                Store data = Data;
                data.Ints.Remove(key);
                data.Floats.Remove(key);
                data.Strings[key] = value;
                _dirty = true;
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                if (_store == null)
                {
                    return;
                }
                string path = FilePath;
                string temporary = path + ".tmp";
                File.WriteAllText(temporary, JsonConvert.SerializeObject(_store, Formatting.Indented));
                File.Move(temporary, path, true);
                _dirty = false;
            }
        }

        // Called at the end of each frame: writes what changed.
        internal static void Flush()
        {
            if (_dirty)
            {
                Save();
            }
        }

        internal static void ClearCache()
        {
            lock (_lock)
            {
                _store = null;
                _dirty = false;
            }
        }
    }
}
