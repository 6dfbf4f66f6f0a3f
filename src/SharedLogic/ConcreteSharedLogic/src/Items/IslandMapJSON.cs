using System.Collections.Generic;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    /// <summary>
    /// Island map holding object ids and their respective config ids on the island
    /// </summary>
    public class IslandMap
    {
        public int Hash;
        public Dictionary<int, IslandObjectConfig> Objects;
        /// <summary>
        /// Order-independent: addition gives the same total whatever order the dictionary yields
        /// its values. Keys are ignored, only the values count. An empty map gives 0.
        /// </summary>
        public static int ComputeHash(Dictionary<int, IslandObjectConfig> spheres)
        {
            var result = 0;
            foreach (var islandObjectConfig in spheres.Values)
            {
                result += islandObjectConfig.ComputeHash();
            }

            return result;
        }
    }
}
