namespace GALMEZA.CrossPromo
{
    // A choice and how often it is picked, relative to the others.
    public class WeightPair<T>
    {
        public readonly T Key;
        public readonly int Weight;

        public WeightPair(T key, int weight)
        {
            Key = key;
            Weight = weight;
        }
    }
}
