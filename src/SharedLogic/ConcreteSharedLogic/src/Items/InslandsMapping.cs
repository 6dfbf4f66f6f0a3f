/*
 * Loads each scene's IslandMap once, from JSON text under Resources/IslandMaps/, and caches it by
 * scene name for good, so every caller shares one instance.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    public static class InslandsMapping
    {
        private const string ResourcesFolder = "IslandMaps/";

        private static readonly Dictionary<string, IslandMap> Maps = new Dictionary<string, IslandMap>();

        public static IslandMap GetMap(string sceneName)
        {
            IslandMap map;
            if (Maps.TryGetValue(sceneName, out map))
            {
                return map;
            }

            var asset = Resources.Load<TextAsset>(ResourcesFolder + sceneName);
            // A scene without an asset gets an empty map, cached like the rest.
            map = asset != null ? JsonConvert.DeserializeObject<IslandMap>(asset.text) : new IslandMap();
            if (map.Objects == null)
            {
                map.Objects = new Dictionary<int, IslandObjectConfig>();
            }

            // Hash is set here once, from Objects, when the map is first loaded.
            map.Hash = IslandMap.ComputeHash(map.Objects);
            Maps[sceneName] = map;
            return map;
        }
    }
}
