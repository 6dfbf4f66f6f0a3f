/*
 * Outcomes of checking a store receipt, with SuccessfullyVerified as zero.
 */
namespace Store
{
    public enum ReceiptVerificationStatus
    {
        SuccessfullyVerified,
        SandboxReceipt,
        InvalidReceipt,
        InvalidSignature,
        InvalidKey
    }
}
