namespace Core.Items
{
    /// <summary>
    /// What a product gives: how many of its item.
    /// </summary>
    public sealed class ProductItem
    {
        public readonly int Count;

        public ProductItem(int count)
        {
            Count = count;
        }
    }
}
