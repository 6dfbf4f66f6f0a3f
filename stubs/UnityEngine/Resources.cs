// Stand-in for the Unity engine: UnityEngine.Resources (files from the Resources folder beside the program; blank placeholders for missing art and prefabs).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Loads text files and prefab files from disk and caches each result by type and path; a
    /// missing prefab, component or other non-text asset comes back as a blank placeholder, unlike
    /// Unity, whose Resources.Load gives null for an asset it cannot find.
    /// </summary>
    public static class Resources
    {
        private static readonly HashSet<string> TextExtensions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt", ".tsv"
        };

        private static readonly Dictionary<string, Object> _cache = new Dictionary<string, Object>();

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static Object Load(string path)
        {
            return LoadAsset(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return LoadAsset(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return LoadAsset(path, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            foreach (Object asset in LoadAllAssets(path, typeof(T)))
            {
                result.Add((T)asset);
            }
            return result.ToArray();
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            return LoadAllAssets(path, systemTypeInstance).ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here: the operation comes back already finished, while Unity's
            // UnloadUnusedAssets frees the assets that nothing uses.
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        internal static void ClearCache()
        {
            lock (_cache)
            {
                _cache.Clear();
            }
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Replace('\\', '/').Trim('/');
        }

        // The text file at that path (given without extension, as Unity does), or null.
        private static string FindTextFile(string path)
        {
            string full = Path.Combine(Root, path);
            string directory = Path.GetDirectoryName(full);
            string fileName = Path.GetFileName(full);
            if (!Directory.Exists(directory))
            {
                return null;
            }
            List<string> matches = new List<string>();
            foreach (string file in Directory.EnumerateFiles(directory))
            {
                if (Path.GetFileNameWithoutExtension(file) == fileName && TextExtensions.Contains(Path.GetExtension(file)))
                {
                    matches.Add(file);
                }
            }
            matches.Sort(StringComparer.Ordinal);
            return matches.Count > 0 ? matches[0] : null;
        }

        private static Object LoadAsset(string path, Type type)
        {
            path = Normalize(path);
            string key = type.FullName + "|" + path;
            lock (_cache)
            {
                if (_cache.TryGetValue(key, out Object cached) && Object.IsAlive(cached))
                {
                    return cached;
                }
            }
            Object asset = CreateAsset(path, type);
            if (asset != null)
            {
                lock (_cache)
                {
                    _cache[key] = asset;
                }
            }
            return asset;
        }

        private static Object CreateAsset(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindTextFile(path);
                if (file != null)
                {
                    return new TextAsset(name, File.ReadAllBytes(file));
                }
                if (type == typeof(TextAsset))
                {
                    return null;
                }
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                string prefabFile = Path.Combine(Root, path + PrefabFile.Extension);
                if (File.Exists(prefabFile))
                {
                    // One asset, whether the prefab or one of its components is asked for.
                    GameObject prefab = type == typeof(GameObject) ? PrefabFile.Build(path, File.ReadAllText(prefabFile)) : Load<GameObject>(path);
                    return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
                }
                if (type == typeof(Object) || type == typeof(GameObject))
                {
                    return Placeholders.CreatePrefab(TypeScan.FindBehaviour(name), name);
                }
                return Placeholders.CreatePrefab(type, name).GetComponent(type);
            }
            return Placeholders.CreateBlank(type, name);
        }

        // The text files in a folder and its subfolders (or the one file at that path); other kinds of asset have no file here.
        private static List<Object> LoadAllAssets(string path, Type type)
        {
            List<Object> result = new List<Object>();
            // For any type but text this gives an empty result, while Unity's LoadAll returns
            // every asset of that type found at the path.
            if (type != typeof(Object) && type != typeof(TextAsset))
            {
                return result;
            }
            path = Normalize(path);
            string directory = Path.Combine(Root, path);
            if (!Directory.Exists(directory))
            {
                Object single = FindTextFile(path) != null ? LoadAsset(path, typeof(TextAsset)) : null;
                if (single != null)
                {
                    result.Add(single);
                }
                return result;
            }
            List<string> files = new List<string>(Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories));
            files.Sort(StringComparer.Ordinal);
            foreach (string file in files)
            {
                if (!TextExtensions.Contains(Path.GetExtension(file)))
                {
                    continue;
                }
                string relative = Path.GetRelativePath(Root, file).Replace('\\', '/');
                relative = relative.Substring(0, relative.Length - Path.GetExtension(file).Length);
                Object asset = LoadAsset(relative, typeof(TextAsset));
                if (asset != null && !result.Contains(asset))
                {
                    result.Add(asset);
                }
            }
            return result;
        }
    }
}
