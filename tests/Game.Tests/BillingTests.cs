using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Text;
using BillingServer;
using Dev.ConferenceCall.ADNUtilities;
using GALMEZA.Billing.Verification;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BillingTests
    {
        private static readonly VerificationTimers Timers = new VerificationTimers(1f, 0f, 0.1f);

        // Runs frames until the condition holds or a few seconds of real time have passed.
        private static void RunFramesUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(1);
            }
        }

        private static BillingVerificator Verificator(int port, List<KeyValuePair<string, VerificationResult>> results)
        {
            var verificator = new GameObject("Verificator").AddComponent<BillingVerificator>();
            verificator.Setup(2, Timers, new ConnectionInfo("127.0.0.1", port));
            verificator.OnVerificationResult += (result, data) =>
                results.Add(new KeyValuePair<string, VerificationResult>(data.ProductID, result));
            return verificator;
        }

        private static VerificationData Purchase(string productId, string token)
        {
            return new VerificationData(productId, token, null, true, PurchaseType.Consumable);
        }

        [Fact]
        public void TheServerRefusesATokenTheStoreDidNotSignOneForAnotherProductAndOneUsedBefore()
        {
            EngineLoop.Reset();
            using (var server = new VerificationServer(0))
            using (var other = RSA.Create(2048))
            {
                var results = new List<KeyValuePair<string, VerificationResult>>();
                var verificator = Verificator(server.Port, results);
                var signed = StoreSigner.Sign("coins100");
                var json = Encoding.UTF8.GetBytes("{\"orderId\":\"GPA.X\",\"productId\":\"coins6000\"}");
                var forged = Convert.ToBase64String(json) + "." + Convert.ToBase64String(
                    other.SignData(json, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));

                verificator.WritePurchaseData(Purchase("coins6000", forged));
                verificator.WritePurchaseData(Purchase("coins1000", signed));
                verificator.WritePurchaseData(Purchase("coins100", signed));
                verificator.WritePurchaseData(Purchase("coins100", signed));
                RunFramesUntil(() => results.Count == 4);

                Assert.Equal(new[] { VerificationResult.Refused, VerificationResult.Refused, VerificationResult.Success, VerificationResult.Refused },
                    results.ConvertAll(r => r.Value));
            }
        }

        [Fact]
        public void APurchaseWaitsWhileTheServerIsDownAndIsVerifiedOnceItListens()
        {
            EngineLoop.Reset();
            int port;
            using (var probe = new VerificationServer(0))
            {
                port = probe.Port;
            }
            var results = new List<KeyValuePair<string, VerificationResult>>();
            var verificator = Verificator(port, results);

            verificator.WritePurchaseData(Purchase("coins100", StoreSigner.Sign("coins100")));
            TestGame.RunFrames(30);
            Assert.Empty(results);

            using (var server = new VerificationServer(port))
            {
                RunFramesUntil(() => results.Count == 1);
                Assert.Equal(VerificationResult.Success, results[0].Value);
            }
        }
    }
}
