using System;
using System.Collections.Generic;
using Core;
using Core.Items;

namespace GALMEZA.StoreSale.Core
{
    /// <summary>
    /// A store product sold for money: the coins it gives and its price from the store.
    /// </summary>
    public sealed class ItemModel : IProductModel
    {
        private readonly UM_InAppProduct _product;

        public ItemModel(UM_InAppProduct product, int coins)
        {
            _product = product;
            Items = new List<ProductItem> { new ProductItem(coins) };
        }

        public event Action OnUpdate = delegate { };

        public string ID
        {
            get { return _product.id; }
        }

        public string Value
        {
            get { return _product.LocalizedPrice; }
        }

        public List<ProductItem> Items { get; private set; }
    }
}
