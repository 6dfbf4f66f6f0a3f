// Stand-in for Unity Purchasing: UnityEngine.Purchasing.ProductCollection, the products the store was initialized with.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; private set; }
    }
}
