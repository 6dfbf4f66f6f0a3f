/*
 * Loads game definition rows from JSON text assets under the Resources folder, one page per
 * concrete class carrying GooglePageRefAttribute. Load builds a row list per type, an id-to-rows
 * index, and hash-to-id maps for game items and craft recipe products. Every accessor triggers a
 * load on first use. Rows are read with Newtonsoft.Json, then adjusted by field attributes for
 * defaults, instantiation and range clamping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExportLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Extensions;
using UnityEngine;

namespace ConcreteSharedLogic.src.Items
{
    public static class Definitions
    {
        private const string ResourcesFolder = "Definitions/";

        private static readonly object LoadLock = new object();
        /// <summary>
        /// Null until Load completes; EnsureLoaded uses it as the loaded flag.
        /// </summary>
        private static Dictionary<Type, IList> _pages;
        /// <summary>
        /// One id can name rows on several pages; each list keeps those rows in load order.
        /// </summary>
        private static Dictionary<string, List<object>> _byId;
        private static Dictionary<int, string> _itemsHashMap;
        private static Dictionary<int, string> _craftRecipesHashMap;

        public static Dictionary<int, string> ItemsHashMap
        {
            get
            {
                EnsureLoaded();
                return _itemsHashMap;
            }
        }

        public static Dictionary<int, string> CraftRecipesHashMap
        {
            get
            {
                EnsureLoaded();
                return _craftRecipesHashMap;
            }
        }

        public static void Load()
        {
            // Everything is built in locals and assigned to the fields at the end, with _pages
            // last, so the loaded flag is set only after the other maps. Callers that both see
            // _pages as null run Load one after the other under this lock, and each call rebuilds
            // every map from the assets.
            lock (LoadLock)
            {
                var pages = new Dictionary<Type, IList>();
                var byId = new Dictionary<string, List<object>>();
                var itemsHashMap = new Dictionary<int, string>();
                var craftRecipesHashMap = new Dictionary<int, string>();

                foreach (var type in GetPageTypes())
                {
                    var page = type.GetCustomAttribute<GooglePageRefAttribute>().Page;
                    var rows = LoadPage(type, page);
                    pages[type] = rows;

                    foreach (var row in rows)
                    {
                        var id = GetId(row);
                        // Rows without an id stay in their page list but are not indexed by id.
                        if (string.IsNullOrEmpty(id))
                        {
                            continue;
                        }

                        List<object> sameId;
                        if (!byId.TryGetValue(id, out sameId))
                        {
                            sameId = new List<object>();
                            byId.Add(id, sameId);
                        }

                        sameId.Add(row);

                        if (row is GameItem)
                        {
                            // A GameItem row, including any subclass, maps the hash of its id back
                            // to the id; a later row with the same hash replaces the earlier
                            // entry.
                            itemsHashMap[id.ComputeHash()] = id;
                        }
                    }

                    if (type == typeof(CraftRecipe))
                    {
                        // Every recipe row enters this map, keyed by the hash of its product id.
                        foreach (CraftRecipe recipe in rows)
                        {
                            craftRecipesHashMap[recipe.ProductId.ComputeHash()] = recipe.ProductId;
                        }
                    }
                }

                _byId = byId;
                _itemsHashMap = itemsHashMap;
                _craftRecipesHashMap = craftRecipesHashMap;
                _pages = pages;
            }
        }

        public static List<T> GetAll<T>()
        {
            EnsureLoaded();
            var result = new List<T>();
            foreach (var page in _pages)
            {
                // Pages of T and of any type assignable to T are included, so asking for a base
                // type also returns rows of its subclasses.
                if (typeof(T).IsAssignableFrom(page.Key))
                {
                    result.AddRange(page.Value.Cast<T>());
                }
            }

            return result;
        }

        public static T Get<T>(string id) where T : class
        {
            var result = TryGet<T>(id);
            if (result == null)
            {
                throw new KeyNotFoundException($"Definition {typeof(T).Name} with id {id} not found");
            }

            return result;
        }

        public static T TryGet<T>(string id) where T : class
        {
            EnsureLoaded();
            List<object> sameId;
            // Returns the first row in load order that is a T. Rows of other types under the same
            // id are skipped, and a null id, an unknown id or no match gives null.
            if (id == null || !_byId.TryGetValue(id, out sameId))
            {
                return null;
            }

            foreach (var row in sameId)
            {
                var result = row as T;
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        public static IIslandSpawnable GetIIslandSpawnable(string id)
        {
            return Get<IIslandSpawnable>(id);
        }

        public static string[] GetAllGameitemsNames()
        {
            return GetAll<GameItem>().Select(c => c.Id).ToArray();
        }

        private static void EnsureLoaded()
        {
            if (_pages == null)
            {
                Load();
            }
        }

        private static IEnumerable<Type> GetPageTypes()
        {
            Type[] types;
            try
            {
                types = typeof(Definitions).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // If some types fail to load, the ones that did load are still scanned.
                types = e.Types.Where(t => t != null).ToArray();
            }

            // Sorting by full name with an ordinal comparison fixes the page order, which decides
            // which row comes first when an id repeats.
            return types.Where(t => t.IsClass && !t.IsAbstract && t.GetCustomAttribute<GooglePageRefAttribute>() != null)
                .OrderBy(t => t.FullName, StringComparer.Ordinal);
        }

        private static IList LoadPage(Type type, string page)
        {
            // The list is created as a List of the page type so that GetAll can cast its rows.
            var rows = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            var asset = Resources.Load<TextAsset>(ResourcesFolder + page);
            // A missing asset is logged and leaves an empty page that is still registered.
            if (asset == null)
            {
                UnityEngine.Debug.LogError($"Definitions page {page} is missing");
                return rows;
            }

            foreach (var token in JArray.Parse(asset.text))
            {
                // Each array element must be a JSON object.
                var json = (JObject)token;
                var row = json.ToObject(type);
                ApplyFieldAttributes(row, json);
                rows.Add(row);
            }

            return rows;
        }

        private static void ApplyFieldAttributes(object row, JObject json)
        {
            foreach (var field in row.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var defaultIfEmpty = field.GetCustomAttribute<DefaultIfEmptyAttribute>();
                // The JSON key is looked up by the exact field name. A missing key, a JSON null or
                // an empty string counts as empty; whitespace or zero does not.
                if (defaultIfEmpty != null && IsEmpty(json[field.Name]))
                {
                    field.SetValue(row, Convert.ChangeType(defaultIfEmpty.Value, field.FieldType));
                }

                // Runs after the default step, and only when the field is still null.
                if (field.GetCustomAttribute<NewIfEmptyAttribute>() != null && field.GetValue(row) == null)
                {
                    field.SetValue(row, Activator.CreateInstance(field.FieldType));
                }

                // The ExportLib prefix is needed because UnityEngine also defines a
                // RangeAttribute.
                var range = field.GetCustomAttribute<ExportLib.RangeAttribute>();
                if (range != null)
                {
                    // Clamping is done as a float and converted back to the field type. Example:
                    // bounds of 0 to 10 and a value of 12 store 10.
                    var value = Convert.ToSingle(field.GetValue(row));
                    var clamped = Math.Min(range.Max, Math.Max(range.Min, value));
                    field.SetValue(row, Convert.ChangeType(clamped, field.FieldType));
                }
            }
        }

        private static bool IsEmpty(JToken token)
        {
            return token == null || token.Type == JTokenType.Null || (token.Type == JTokenType.String && string.IsNullOrEmpty((string)token));
        }

        private static string GetId(object row)
        {
            // Id sources in order of precedence: Localizable.Id, then IIslandSpawnable.GetId, then
            // a public string field named Id or id; any other row has no id.
            var localizable = row as Localizable;
            if (localizable != null)
            {
                return localizable.Id;
            }

            var spawnable = row as IIslandSpawnable;
            if (spawnable != null)
            {
                return spawnable.GetId();
            }

            var idField = row.GetType().GetField("Id") ?? row.GetType().GetField("id");
            return idField != null && idField.FieldType == typeof(string) ? (string)idField.GetValue(row) : null;
        }
    }
}
