using System;
using System.Collections.Generic;
using Core;
using GALMEZA.Services.InApp;
using GALMEZA.StoreSale.Core;

namespace GALMEZA.StoreSale.Shop
{
    /// <summary>
    /// The store's coin products, and the sale running now from the sale config: a sale product's id is
    /// the product's id, a dot and the percent off (coins1000.50 sells coins1000 at 50% off).
    /// </summary>
    public sealed class ShopManager
    {
        private const string DATE_FORMAT = "{0}.{1}.{2}";

        private readonly Dictionary<string, ItemModel> _models = new Dictionary<string, ItemModel>();

        public ItemModel GetModel(string productID)
        {
            ItemModel model;
            if (!_models.TryGetValue(productID, out model))
            {
                var product = UM_InAppPurchaseManager.GetProductById(productID);
                model = new ItemModel(product, InAppHelper.GetValue(product));
                _models.Add(productID, model);
            }
            return model;
        }

        public DiscountData GetActualDiscount()
        {
            SaleConfig config = StoreSaleController.Instance.GetFistConfig();
            if (config == null || !config.Active || !config.IsAvailable())
            {
                return null;
            }

            string[] sku = config.SKU.Split('.');
            var discount = new DiscountData(config.SKU, sku[0], ToDate(config.StartDate), ToDate(config.EndDate),
                config.Active, int.Parse(sku[1]));
            discount.DiscountProductModel = GetModel(discount.DiscountProductID);
            discount.DiscountedProductModel = GetModel(discount.DiscountedProductID);
            return discount;
        }

        private static string ToDate(DateTime date)
        {
            return string.Format(DATE_FORMAT, date.Day, date.Month, date.Year);
        }
    }
}
