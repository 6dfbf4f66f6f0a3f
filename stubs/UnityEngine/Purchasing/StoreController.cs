// Stand-in for Unity Purchasing: the store controller handed to IStoreListener.OnInitialized. Every purchase comes back unpaid.
using System;

namespace UnityEngine.Purchasing
{
    internal sealed class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener _listener;

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(string productId)
        {
            var product = Find(productId);
            if (product == null)
            {
                _listener.OnPurchaseFailed(new Product(new ProductDefinition(productId), false),
                    PurchaseFailureReason.ProductUnavailable);
                return;
            }
            // Unlike a real store, which can take payment and then call ProcessPurchase, this stub
            // fails every known product here with PaymentDeclined.
            _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public PurchaseProcessingResult CompletePurchase(string productId, string transactionId, string receipt)
        {
            var product = Find(productId);
            if (product == null)
            {
                throw new ArgumentException("No product registered with id " + productId, nameof(productId));
            }
            product.transactionID = transactionId;
            product.receipt = receipt;
            return _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        private Product Find(string productId)
        {
            return Array.Find(products.all, p => p.definition.id == productId);
        }
    }
}
