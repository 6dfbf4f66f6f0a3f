// Stand-in for Unity Purchasing: UnityEngine.Purchasing.ProductDefinition, a product the game registers.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; private set; }
    }
}
