/*
 * The verdict raised with each verified purchase; Refused covers any reply other than Success.
 */
namespace GALMEZA.Billing.Verification
{
    public enum VerificationResult
    {
        Success,
        Refused
    }
}
