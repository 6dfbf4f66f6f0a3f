// Stand-in for Ultimate Mobile: UM_PurchaseResult, the outcome of a purchase (no Google Play purchase is ever made here).
public class UM_PurchaseResult
{
    internal UM_PurchaseResult(UM_InAppProduct product, bool isSuccess)
    {
        this.product = product;
        this.isSuccess = isSuccess;
    }

    public UM_InAppProduct product { get; private set; }

    public bool isSuccess { get; private set; }

    public GooglePurchaseTemplate Google_PurchaseInfo
    {
        get { return null; }
    }
}
