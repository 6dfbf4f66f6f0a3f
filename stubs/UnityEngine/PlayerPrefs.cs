// Stand-in for the Unity engine: UnityEngine.PlayerPrefs (kept in PlayerPrefs.json in Application.persistentDataPath).
using System;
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

        private static T Get<T>(Func<Store, Dictionary<string, T>> table, string key, T defaultValue)
        {
            lock (_lock)
            {
                return table(Data).TryGetValue(key, out T value) ? value : defaultValue;
            }
        }

        // A key holds one kind of value: setting it drops what it held of another kind.
        private static void Set<T>(Func<Store, Dictionary<string, T>> table, string key, T value)
        {
            lock (_lock)
            {
                Store data = Data;
                data.Ints.Remove(key);
                data.Floats.Remove(key);
                data.Strings.Remove(key);
                table(data)[key] = value;
                _dirty = true;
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
            return Get(data => data.Ints, key, defaultValue);
        }

        public static void SetInt(string key, int value)
        {
            Set(data => data.Ints, key, value);
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(data => data.Floats, key, defaultValue);
        }

        public static void SetFloat(string key, float value)
        {
            Set(data => data.Floats, key, value);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(data => data.Strings, key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            Set(data => data.Strings, key, value);
        }

        /// <summary>
        /// Unity writes prefs to disk only on Save or on quit. Here Flush, run at the end of each
        /// frame, also writes any change, so Save only makes the write happen sooner.
        /// </summary>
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
