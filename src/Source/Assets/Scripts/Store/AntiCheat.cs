/*
 * Checks a purchase receipt synchronously and hands the result straight to the callback. The
 * checks run in order and stop at the first failure. The key and the signature must both be
 * Base64, and the key must import as a DER SubjectPublicKeyInfo. The signature must verify over
 * the UTF-8 bytes of the JSON text, and only then is the JSON parsed to read orderId.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Store
{
    public static class AntiCheat
    {
        // Checks a Google Play receipt: the signature of the purchase data must verify (RSA, SHA1)
        // against the application's public licence key; a purchase without an order id is a test one.
        public static void VerifyReceipt(string json, string signature, string publicKey, Action<ReceiptVerificationStatus> callback)
        {
            callback(Verify(json, signature, publicKey));
        }

        private static ReceiptVerificationStatus Verify(string json, string signature, string publicKey)
        {
            byte[] keyBytes;
            byte[] signatureBytes;
            try
            {
                keyBytes = Convert.FromBase64String(publicKey);
            }
            catch (FormatException)
            {
                return ReceiptVerificationStatus.InvalidKey;
            }

            try
            {
                signatureBytes = Convert.FromBase64String(signature);
            }
            catch (FormatException)
            {
                return ReceiptVerificationStatus.InvalidSignature;
            }

            using (var rsa = RSA.Create())
            {
                try
                {
                    rsa.ImportSubjectPublicKeyInfo(keyBytes, out _);
                }
                catch (CryptographicException)
                {
                    return ReceiptVerificationStatus.InvalidKey;
                }

                var data = Encoding.UTF8.GetBytes(json);
                // The signature covers the exact JSON text, so any change to it, even in
                // whitespace, fails here.
                if (!rsa.VerifyData(data, signatureBytes, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
                {
                    return ReceiptVerificationStatus.InvalidSignature;
                }
            }

            JObject purchase;
            try
            {
                purchase = JObject.Parse(json);
            }
            catch (Newtonsoft.Json.JsonReaderException)
            {
                // Text whose signature verified but which is not valid JSON is reported as
                // InvalidReceipt, not as a bad signature.
                return ReceiptVerificationStatus.InvalidReceipt;
            }

            var orderId = (string)purchase["orderId"];
            // An empty orderId counts the same as a missing one.
            return string.IsNullOrEmpty(orderId)
                ? ReceiptVerificationStatus.SandboxReceipt
                : ReceiptVerificationStatus.SuccessfullyVerified;
        }
    }
}
