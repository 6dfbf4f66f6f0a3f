/*
 * Consumable or not; it is stored on VerificationData but is not among the fields
 * BillingVerificator sends.
 */
namespace GALMEZA.Billing.Verification
{
    public enum PurchaseType
    {
        Consumable,
        NonConsumable
    }
}
