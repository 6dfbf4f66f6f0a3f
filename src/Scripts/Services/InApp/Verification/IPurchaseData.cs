/*
 * Exposes only a purchase's product id to OnVerificationResult listeners.
 */
namespace GALMEZA.Billing.Verification
{
    public interface IPurchaseData
    {
        string ProductID { get; }
    }
}
