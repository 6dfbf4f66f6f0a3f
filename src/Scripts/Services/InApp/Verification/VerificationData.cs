/*
 * Holds one purchase's product id, token, account, success flag and type; BillingVerificator
 * queues these instances and sends the first three with the app number.
 */
using System;

namespace GALMEZA.Billing.Verification
{
    /// <summary>
    /// A store purchase waiting for the billing server's verdict.
    /// </summary>
    [Serializable]
    public sealed class VerificationData : IPurchaseData
    {
        /// <summary>
        /// No equality override exists, so two purchases with equal fields are still separate
        /// entries in the verifier's list and map.
        /// </summary>
        public string productId;
        public string token;
        public string account;
        public bool isSuccess;
        public PurchaseType type;

        public VerificationData(string productId, string token, string account, bool isSuccess, PurchaseType type)
        {
            this.productId = productId;
            this.token = token;
            this.account = account;
            this.isSuccess = isSuccess;
            this.type = type;
        }

        public string ProductID
        {
            get { return productId; }
        }
    }
}
