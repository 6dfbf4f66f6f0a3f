using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BillingServer;
using ContentService;
using Dev.ConferenceCall.ADNUtilities;
using GALMEZA.Billing.Verification;
using GALMEZA.Shop;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BillingTests : IDisposable
    {
        /// <summary>
        /// The port it listens on is read from Port, and the third test reuses that number after
        /// disposing this server.
        /// </summary>
        private readonly VerificationServer _billing = new VerificationServer(0);
        private readonly ContentServer _content = new ContentServer();

        public BillingTests()
        {
            // Resetting here as well as in Dispose means a test never starts from state an earlier
            // test left behind.
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
        }

        public void Dispose()
        {
            _billing.Dispose();
            _content.Dispose();
            File.Delete(Path.Combine(Application.persistentDataPath, "contentserver.json"));
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
        }

        // Runs frames until the condition holds or a few seconds of real time have passed.
        private static bool RunFramesUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // The wait is capped at 10 seconds; the 1 ms sleep between frames gives the servers'
            // replies time to arrive. The condition is checked once more at the end, so the caller
            // can assert on the result.
            while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(10))
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(1);
            }
            return condition();
        }

        // The game's purchase listener, once the app's settings from the content server name the billing server.
        private void StartPurchaseListener(int billingPort)
        {
            var address = _content.Start();
            _content.AddFile("Verify/VerifyConfig", "{\"Timers\": {\"VerifyPaymentTime\": 1, \"FirstMinuteVerifyTime\": 0.1},"
                + " \"PrimaryBillingServer\": {\"IPAdress\": \"127.0.0.1\", \"Port\": " + billingPort + "}}");
            // The file is written before InAppListener.Instance is first read and before Verify's
            // config is awaited.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "contentserver.json"), "{\"url\": \"" + address + "\"}");
            Assert.NotNull(InAppListener.Instance);
            Assert.True(RunFramesUntil(() => Verify.Instance.JsonLoaded));
        }

        /// <summary>
        /// The token has a payload and a signature, each base64-encoded and joined by a dot. The
        /// signature is made with a freshly generated RSA key, not the key the server checks
        /// against, so the token has the right form but does not verify.
        /// </summary>
        private static string ForgedToken(string productId)
        {
            using (var other = RSA.Create(2048))
            {
                var json = Encoding.UTF8.GetBytes("{\"orderId\":\"GPA.X\",\"productId\":\"" + productId + "\"}");
                return Convert.ToBase64String(json) + "." + Convert.ToBase64String(
                    other.SignData(json, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }

        [Fact]
        public void APurchaseTheStoreAnswersUnpaidGivesNoCoinsAndIsNotSentForVerification()
        {
            StartPurchaseListener(_billing.Port);
            var gold = Wallet.Instance.Gold;

            // Buy is not followed by a completion, so the store answers unpaid; after 20 frames
            // the gold is unchanged and no request has reached the server.
            InAppController.Instance.Buy(InAppController.Instance.ShopManager.GetModel("coins100"));
            TestGame.RunFrames(20);

            Assert.Equal(gold, Wallet.Instance.Gold);
            Assert.Equal(0, _billing.Requests);
        }

        [Fact]
        public void APaidPurchaseIsVerifiedByTheServerAndGivesItsCoinsWhileAForgedOneGivesNothing()
        {
            StartPurchaseListener(_billing.Port);
            var gold = Wallet.Instance.Gold;
            var coins = InAppController.Instance.ShopManager.GetModel("coins100");

            InAppController.Instance.Buy(coins);
            // The forged token still reaches the server; two more frames after its request leave
            // time for any reward, and none arrives.
            UM_InAppPurchaseManager.CompletePurchaseForTest("coins100", ForgedToken("coins100"));
            Assert.True(RunFramesUntil(() => _billing.Requests == 1));
            TestGame.RunFrames(2);
            Assert.Equal(gold, Wallet.Instance.Gold);

            InAppController.Instance.Buy(coins);
            UM_InAppPurchaseManager.CompletePurchaseForTest("coins100");
            Assert.True(RunFramesUntil(() => Wallet.Instance.Gold == gold + 100));
            // The count includes both the forged purchase and this paid one.
            Assert.Equal(2, _billing.Requests);
        }

        [Fact]
        public void APaidPurchaseWaitsWhileTheServerIsDownAndGivesItsCoinsOnceItListens()
        {
            // The port is kept so a server started later listens where the served config already
            // points.
            var port = _billing.Port;
            _billing.Dispose();
            StartPurchaseListener(port);
            var gold = Wallet.Instance.Gold;

            InAppController.Instance.Buy(InAppController.Instance.ShopManager.GetModel("coins100"));
            UM_InAppPurchaseManager.CompletePurchaseForTest("coins100");
            TestGame.RunFrames(30);
            Assert.Equal(gold, Wallet.Instance.Gold);

            using (var billing = new VerificationServer(port))
            {
                Assert.True(RunFramesUntil(() => Wallet.Instance.Gold == gold + 100));
                // The new server counts only its own requests, so 1 means the waiting purchase was
                // sent once it came up.
                Assert.Equal(1, billing.Requests);
            }
        }
    }
}
