// Stand-in for Unity Purchasing: UnityEngine.Purchasing.PurchaseFailureReason, why a purchase was not paid.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined,
        ProductUnavailable
    }
}
