// Stand-in for Ultimate Mobile: the in-app client behind UM_InAppPurchaseManager.Client. Every purchase is answered unpaid.
using System;
using System.Collections.Generic;

public class UM_InAppClient
{
    private readonly HashSet<string> _purchased = new HashSet<string>();

    internal UM_InAppClient()
    {
    }

    public event Action<UM_PurchaseResult> OnPurchaseFinished = result => { };

    public void Purchase(string productId)
    {
        // Answers at once, inside this call, where the store would answer later.
        OnPurchaseFinished(new UM_PurchaseResult(UM_InAppPurchaseManager.GetProductById(productId), false, null));
    }

    public bool IsProductPurchased(string productId)
    {
        return _purchased.Contains(productId);
    }

    public bool IsProductPurchased(UM_InAppProduct product)
    {
        return product != null && IsProductPurchased(product.id);
    }

    internal void CompletePurchase(UM_InAppProduct product, string token)
    {
        _purchased.Add(product.id);
        OnPurchaseFinished(new UM_PurchaseResult(product, true, new GooglePurchaseTemplate(token)));
    }
}
