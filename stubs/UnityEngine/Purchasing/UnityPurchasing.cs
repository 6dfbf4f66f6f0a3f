// Stand-in for Unity Purchasing: UnityEngine.Purchasing.UnityPurchasing. Initializes with the registered products; only a test may complete a purchase.
using System.Linq;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        private static StoreController _controller;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.products.Select(d => new Product(d, true)).ToArray();
            _controller = new StoreController(listener, new ProductCollection(products));
            listener.OnInitialized(_controller, _controller);
        }

        // For tests only: completes a purchase of a registered product, as a paying store would.
        internal static PurchaseProcessingResult CompletePurchaseForTest(string productId, string transactionId,
            string receipt)
        {
            return _controller.CompletePurchase(productId, transactionId, receipt);
        }
    }
}
