// Stand-in for Unity Purchasing: UnityEngine.Purchasing.ConfigurationBuilder, collects the products the game registers.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public IEnumerable<ProductDefinition> products
        {
            get { return _products; }
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped here, although Unity's ProductDefinition keeps it.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!_products.Exists(p => p.id == id))
            {
                _products.Add(new ProductDefinition(id));
            }
            return this;
        }
    }
}
