// Stand-in for Ultimate Mobile: UM_InAppPurchaseManager. Knows the products the game asks for; only a test may mark one bought.
using System.Collections.Generic;

public static class UM_InAppPurchaseManager
{
    private static readonly Dictionary<string, UM_InAppProduct> _products = new Dictionary<string, UM_InAppProduct>();
    private static readonly UM_InAppClient _client = new UM_InAppClient();

    public static UM_InAppClient Client
    {
        get { return _client; }
    }

    public static UM_InAppProduct GetProductById(string id)
    {
        UM_InAppProduct product;
        if (!_products.TryGetValue(id, out product))
        {
            product = new UM_InAppProduct { id = id };
            _products.Add(id, product);
        }
        return product;
    }

    // For tests only: marks a product bought and reports the purchase as paid, with the token the store signs
    // (or the token given).
    internal static void CompletePurchaseForTest(string productId, string token = null)
    {
        _client.CompletePurchase(GetProductById(productId), token ?? StoreSigner.Sign(productId));
    }
}
