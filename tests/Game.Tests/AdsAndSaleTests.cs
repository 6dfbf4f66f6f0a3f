using System;
using System.Collections.Generic;
using Advertise;
using Core.PrivacyPolicy;
using GALMEZA.StoreSale.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class AdsAndSaleTests : IDisposable
    {
        public AdsAndSaleTests()
        {
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
        }

        public void Dispose()
        {
            PlayerPrefs.DeleteKey("PrivacyPolicy.AgreedVersion");
            PlayerPrefs.DeleteKey("SALE_CFG");
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
        }

        [Fact]
        public void ARewardedAdThatIsNotReadyGivesNoReward()
        {
            // The player agreed to the privacy policy in force on an earlier start.
            PlayerPrefs.SetInt("PrivacyPolicy.AgreedVersion", 1);
            var privacy = new GameObject("PrivacyPolicy").AddComponent<PrivacyPolicyController>();
            var ads = AdvertiseService.Instance;
            var button = Placeholders.Create<AdButton>();
            var rewards = new List<RewardType>();
            ads.OnRewardRecieved += rewards.Add;
            var gold = Wallet.Instance.Gold;
            RunFrames(3);

            Assert.True(privacy.IsAgreementConfirmed);
            button.ShowRewarded((int)RewardType.ADD_GOLD);
            RunFrames(3);

            Assert.Empty(rewards);
            Assert.Equal(gold, Wallet.Instance.Gold);
        }

        // The sale config the game cached from its last download: coins1000 at 50% off between the two days.
        private static void CacheSaleConfig(DateTime start, DateTime end)
        {
            Func<DateTime, string> date = d => d.Day + "." + d.Month + "." + d.Year;
            PlayerPrefs.SetString("SALE_CFG", "{\"ActionSurvival\": [{\"SKU\": \"coins1000.50\", \"Active\": \"1\", \"StartDate\": \""
                + date(start) + "\", \"EndDate\": \"" + date(end) + "\"}]}");
            MySingleton.isNewGame = false;
        }

        [Fact]
        public void TheTimedSaleButtonShowsTheRunningSalesDiscountAndTheTimeLeft()
        {
            CacheSaleConfig(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(3));

            var button = Placeholders.Create<TimedSaleButton>();
            RunFrames(3);

            Assert.True(button.gameObject.activeSelf);
            Assert.Equal("-50%", GetField<Text>(button, "_discountLabel").text);
            Assert.Matches(@"^2d:\d+h:\d+m$", GetField<Text>(button, "_timerLabel").text);
        }

        [Fact]
        public void TheTimedSaleButtonHidesWhenTheSaleHasEnded()
        {
            CacheSaleConfig(DateTime.Now.AddDays(-5), DateTime.Now.AddDays(-1));

            var button = Placeholders.Create<TimedSaleButton>();
            RunFrames(3);

            Assert.False(button.gameObject.activeSelf);
        }
    }
}
