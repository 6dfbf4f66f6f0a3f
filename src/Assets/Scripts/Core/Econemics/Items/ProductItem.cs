namespace Core.Items
{
    /// <summary>
    /// What a product gives: an item and how many.
    /// </summary>
    public sealed class ProductItem
    {
        public readonly string ID;
        public readonly int Count;

        public ProductItem(string id, int count)
        {
            ID = id;
            Count = count;
        }
    }
}
