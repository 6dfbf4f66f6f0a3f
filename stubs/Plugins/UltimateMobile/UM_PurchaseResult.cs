// Stand-in for Ultimate Mobile: UM_PurchaseResult, the outcome of a purchase, with the Google Play purchase when it was paid.
public class UM_PurchaseResult
{
    internal UM_PurchaseResult(UM_InAppProduct product, bool isSuccess, GooglePurchaseTemplate purchaseInfo)
    {
        this.product = product;
        this.isSuccess = isSuccess;
        Google_PurchaseInfo = purchaseInfo;
    }

    public UM_InAppProduct product { get; private set; }

    public bool isSuccess { get; private set; }

    public GooglePurchaseTemplate Google_PurchaseInfo { get; private set; }
}
