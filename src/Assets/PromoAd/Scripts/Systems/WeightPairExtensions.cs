using System.Collections.Generic;

namespace GALMEZA.CrossPromo
{
    public static class WeightPairExtensions
    {
        public static void Add<T>(this List<WeightPair<T>> pairs, T key, int weight)
        {
            pairs.Add(new WeightPair<T>(key, weight));
        }

        // The heaviest first.
        public static void SortByWeights<T>(this List<WeightPair<T>> pairs)
        {
            pairs.Sort((a, b) => b.Weight.CompareTo(a.Weight));
        }

        // A key picked at random, each as often as its weight's share of the total; the default when there is none.
        public static T PeekRandomKey<T>(this List<WeightPair<T>> pairs)
        {
            var total = 0;
            foreach (var pair in pairs)
            {
                total += pair.Weight;
            }

            var roll = UnityEngine.Random.Range(0, total);
            foreach (var pair in pairs)
            {
                if (roll < pair.Weight)
                {
                    return pair.Key;
                }
                roll -= pair.Weight;
            }

            return default(T);
        }
    }
}
