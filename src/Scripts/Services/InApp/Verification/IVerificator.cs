/*
 * The contract BillingVerificator fulfils: Setup sets the app number, timers and server,
 * WritePurchaseData queues a purchase, and OnVerificationResult reports verdicts.
 */
using System;
using Dev.ConferenceCall.ADNUtilities;

namespace GALMEZA.Billing.Verification
{
    public interface IVerificator
    {
        event Action<VerificationResult, IPurchaseData> OnVerificationResult;

        void Setup(byte applicationNumber, VerificationTimers timers, ConnectionInfo connectionInfo);

        void WritePurchaseData(VerificationData data);
    }
}
