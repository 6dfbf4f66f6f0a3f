// Stand-in for Unity Purchasing: UnityEngine.Purchasing.InitializationFailureReason (initialization here never fails).
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }
}
