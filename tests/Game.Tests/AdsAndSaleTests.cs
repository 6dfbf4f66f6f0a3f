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

        [Fact]
        public void TheTimedSaleButtonShowsTheRunningSalesDiscountAndTheTimeLeft()
        {
            // The sale config the game cached from its last download: coins1000 at 50% off until three days on.
            Func<DateTime, string> date = d => d.Day + "." + d.Month + "." + d.Year;
            PlayerPrefs.SetString("SALE_CFG", "{\"ActionSurvival\": [{\"SKU\": \"coins1000.50\", \"Active\": \"1\", \"StartDate\": \""
                + date(DateTime.Now.AddDays(-1)) + "\", \"EndDate\": \"" + date(DateTime.Now.AddDays(3)) + "\"}]}");
            MySingleton.isNewGame = false;

            var button = Placeholders.Create<TimedSaleButton>();
            RunFrames(3);

            Assert.True(button.gameObject.activeSelf);
            Assert.Equal("-50%", GetField<Text>(button, "_discountLabel").text);
            Assert.Matches(@"^2d:\d+h:\d+m$", GetField<Text>(button, "_timerLabel").text);
        }
    }
}
