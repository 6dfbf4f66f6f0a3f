/*
 * Becomes initialized the first time the sale controller reports a loaded config, then raises
 * OnInitialized. It unsubscribes at once, so later config loads change nothing. Buying passes the
 * product's id to the purchase client.
 */
using System;
using Core;
using GALMEZA.StoreSale;
using GALMEZA.StoreSale.Shop;

namespace GALMEZA.Shop
{
    /// <summary>
    /// The store's entry: buys a product through the billing client; initialized once the sale config is loaded.
    /// </summary>
    public class InAppController : SingletonMonoBehaviour<InAppController>
    {
        private readonly ShopManager _shopManager = new ShopManager();

        /// <summary>
        /// The empty starting handler lets OnInitialized be raised without a null check.
        /// </summary>
        public event Action OnInitialized = delegate { };

        public bool IsInitialized { get; private set; }

        public ShopManager ShopManager
        {
            get { return _shopManager; }
        }

        protected override void OnAwake()
        {
            base.OnAwake();
            StoreSaleController.Instance.OnLoadedConfig += OnLoadedConfigHandler;
        }

        public void Buy(IProductModel model)
        {
            UM_InAppPurchaseManager.Client.Purchase(model.ID);
        }

        private void OnLoadedConfigHandler(SaleConfigStorage config)
        {
            StoreSaleController.Instance.OnLoadedConfig -= OnLoadedConfigHandler;
            IsInitialized = true;
            OnInitialized();
        }
    }
}
