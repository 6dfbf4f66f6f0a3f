/*
 * The tests start the older game scene and check its shop ad button and its timed sale button,
 * passing any setup to the game through PlayerPrefs before the scene starts. The free-coins test
 * watches both AdvertiseService rewards and the Wallet, so a reward is caught whichever way it
 * would arrive. The sale tests write a cached sale config and then start a saved game that reads
 * it. Dispose clears everything a test writes, so each test in the Engine collection starts from
 * the same state.
 */
using System;
using System.Collections.Generic;
using Advertise;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The older game scene's rewarded ad button and timed sale button.
    [Collection("Engine")]
    public class AdsAndSaleTests : IDisposable
    {
        /// <summary>
        /// Deleting the keys is followed by Save so the removal is persisted too; stopping the host
        /// and deleting the save keep a started scene or saved game from reaching the next test.
        /// </summary>
        public void Dispose()
        {
            PlayerPrefs.DeleteKey("PrivacyPolicy.AgreedVersion");
            PlayerPrefs.DeleteKey("SALE_CFG");
            PlayerPrefs.Save();
            StopHost();
            SaveController.DeleteSave();
        }

        [Fact]
        public void TheShopsFreeCoinsButtonCannotBeTappedWhileNoAdIsReadyAndGivesNoReward()
        {
            // The player agreed to the privacy policy in force on an earlier start.
            PlayerPrefs.SetInt("PrivacyPolicy.AgreedVersion", 1);
            PlayerPrefs.Save();
            var canvas = OlderGameFlowTests.StartGameScene(true);
            var rewards = new List<RewardType>();
            // Every reward the ad service reports is recorded, so an empty list at the end shows
            // none was sent, whatever the Wallet says.
            AdvertiseService.Instance.OnRewardRecieved += rewards.Add;
            var gold = Wallet.Instance.Gold;

            // The shop's coins tab.
            InterfaceController.Instance.SetActivePanel(InterfaceController.Instance.PlayerCanvas);
            InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[3]);
            EngineLoop.Frame();
            canvas.transform.Find("Player/Shop").GetComponent<GameUI.Shop.GameShopUIController>().SetTab(GameUI.Shop.GameShopUIController.ShopTabType.Coins);
            RunFrames(1);
            var freeCoins = canvas.transform.Find("Player/Shop/Coins/FreeCoins");
            Assert.True(freeCoins.gameObject.activeInHierarchy);
            // With no ad ready the button is shown but cannot be tapped.
            Assert.False(freeCoins.GetComponent<Button>().interactable);

            // ShowRewarded is called directly, past the disabled Button, so the ad path itself is
            // shown to give nothing; three frames leave room for a late callback.
            freeCoins.GetComponent<AdButton>().ShowRewarded((int)RewardType.ADD_GOLD);
            RunFrames(3);

            Assert.Empty(rewards);
            Assert.Equal(gold, Wallet.Instance.Gold);
        }

        // The sale config the game cached from its last download: coins1000 at 50% off between the two days.
        private static void CacheSaleConfig(DateTime start, DateTime end)
        {
            // Day, month and year are joined with dots and not zero-padded, so day 5 of month 3
            // gives "5.3." followed by the year.
            Func<DateTime, string> date = d => d.Day + "." + d.Month + "." + d.Year;
            PlayerPrefs.SetString("SALE_CFG", "{\"ActionSurvival\": [{\"SKU\": \"coins1000.50\", \"Active\": \"1\", \"StartDate\": \""
                + date(start) + "\", \"EndDate\": \"" + date(end) + "\"}]}");
            PlayerPrefs.Save();
        }

        // A saved game's scene (a new game shows no sale button): its timed sale button.
        private static Transform StartSavedGameWithSale(DateTime start, DateTime end)
        {
            CacheSaleConfig(start, end);
            var canvas = OlderGameFlowTests.StartGameScene(false, 1);
            RunFrames(3);
            return canvas.transform.Find("Game/TimedSale");
        }

        [Fact]
        public void TheTimedSaleButtonShowsTheRunningSalesDiscountAndTimeLeftAndHidesOnceTheSaleHasEnded()
        {
            // Only the day of each bound is cached, so less than the full three days is left and
            // the timer is expected to read 2 whole days.
            var button = StartSavedGameWithSale(DateTime.Now.AddDays(-1), DateTime.Now.AddDays(3));
            Assert.True(button.gameObject.activeSelf);
            Assert.Equal("-50%", button.Find("Discount").GetComponent<Text>().text);
            Assert.Matches(@"^2d:\d+h:\d+m$", button.Find("Timer").GetComponent<Text>().text);

            // A second start in the same test overwrites SALE_CFG with a sale that ended the day
            // before, and the button is then inactive.
            button = StartSavedGameWithSale(DateTime.Now.AddDays(-5), DateTime.Now.AddDays(-1));
            Assert.False(button.gameObject.activeSelf);
        }
    }
}
