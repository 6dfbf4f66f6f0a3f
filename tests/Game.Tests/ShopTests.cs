/*
 * Checks the shop screens and the purchase path from a new player's game: the tabs and their rows,
 * the windows that buy buttons open and close, the special offer, the coins and lootbox purchases,
 * lootbox opening and reroll from the mail tab, the ad row, and receipt verification. Purchases go
 * through StoreManager, and each purchase test watches onPurchaseFailed, then checks that no money
 * or mail items arrived. RowOf and OpenShop are internal and usable from other test classes.
 * Inside this class its own StartFresh takes precedence over the one imported from TestGame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using Store;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class ShopTests : IDisposable
    {
        // A new player's game as the host starts it, with the store ready.
        private static SharedLogicCore StartFresh()
        {
            // The assert stops a test here when the store is not initialized, before any purchase
            // step.
            var core = StartNewPlayerOnHomeIsland();
            Assert.True(StoreManager.Instance.IsInitialized);
            return core;
        }

        public void Dispose()
        {
            // Stops the host each test started; xUnit calls Dispose after every test.
            StopHost();
        }

        // The shop screen as the HUD's shop button opens it.
        internal static ShopManagerUI OpenShop()
        {
            // One frame after Show lets the screen run its update before tests read its rows.
            SimpleUI.SimpleUI.Instance.Show<ShopManagerUI>();
            EngineLoop.Frame();
            return SimpleUI.SimpleUI.Instance.Get<ShopManagerUI>();
        }

        internal static T RowOf<T>(ShopManagerUI shop, ShopManagerUI.ShopType type) where T : Component
        {
            // Scans the tab's children in order and returns the first one carrying a T; First
            // throws when the tab has none.
            var content = shop.GetShopContents().GetShopContent(type);
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<T>()).First(c => c != null);
        }

        // The row's title, as the player reads it.
        private static string NameOf(ShopContentObject row)
        {
            // Find returns null when the row has no child of that name, and this line then throws.
            return row.transform.Find("_contentObjName").GetComponent<TMPro.TextMeshProUGUI>().text;
        }

        [Fact]
        public void TheHudsShopButtonOpensTheShopWithItsRowsOnEachTab()
        {
            StartFresh();
            TapChild(SimpleUI.SimpleUI.Instance.Get<UI.PlayerControls.HUDView>(), "ShopButton");
            EngineLoop.Frame();
            var shop = SimpleUI.SimpleUI.Instance.Get<ShopManagerUI>();
            var contents = shop.GetShopContents();

            Assert.Equal("Common lootbox", NameOf(RowOf<ShopContentObject>(shop, ShopManagerUI.ShopType.Best)));
            Assert.NotNull(RowOf<ResourceContentObject>(shop, ShopManagerUI.ShopType.Resource));
            Assert.NotNull(RowOf<GoldContentObject>(shop, ShopManagerUI.ShopType.Gold));
            Assert.NotNull(RowOf<BlackMarkContentObject>(shop, ShopManagerUI.ShopType.BlackMark));
            // A new player's mail tab starts empty.
            Assert.Equal(0, contents.GetShopContent(ShopManagerUI.ShopType.Mail).childCount);

            // Turning the Gold toggle on switches the active tab and hides the Best tab's content.
            contents.GetToggle(ShopManagerUI.ShopType.Gold).isOn = true;
            Assert.Equal(ShopManagerUI.ShopType.Gold, contents.GetActiveShop());
            Assert.False(contents.GetShopContent(ShopManagerUI.ShopType.Best).gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheBestTabsPackRowsShowWithoutATimerAndTheirBuyButtonsOpenTheirWindows()
        {
            StartFresh();
            var shop = OpenShop();
            var content = shop.GetShopContents().GetShopContent(ShopManagerUI.ShopType.Best);
            // Children without a ShopContentObject are skipped.
            var rows = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<ShopContentObject>()).Where(r => r != null).ToList();

            // Exactly these two pack rows, in this order.
            Assert.Equal(new[] { "Common lootbox", "Starter offer" }, rows.Select(NameOf));
            Assert.All(rows, row => Assert.True(row.transform.Find("_buyButton").gameObject.activeInHierarchy));
            // activeSelf checks that the timer panel itself is switched off, not merely hidden by
            // a parent.
            Assert.All(rows, row => Assert.False(row.transform.Find("TimerPanel").gameObject.activeSelf));

            // The lootbox row opens LootboxBuyWindowUI; the starter row opens the screen's
            // BuyWindow child.
            TapChild(rows[0], "_buyButton");
            Assert.True(shop.LootboxBuyWindowUI.gameObject.activeInHierarchy);
            TapChild(rows[1], "_buyButton");
            Assert.True(shop.transform.Find("BuyWindow").gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheBlackMarksCoinsAndLootboxCountWindowsCloseWithTheirCloseButtons()
        {
            var core = StartFresh();
            var shop = OpenShop();
            var money = core.Get<MoneyModule>();
            var blackMarks = SimpleUI.SimpleUI.Instance.GetOrCreate<BlackMarkPanel>();
            blackMarks.Show();
            // A spend over the balance is refused; nothing else here opens the coins window that
            // the list below expects to be open.
            Assert.False(money.SpendMoney((uint)money.GetMoneyAmount() + 10));
            TapChild(RowOf<ShopContentObject>(shop, ShopManagerUI.ShopType.Best), "_buyButton");
            // The buy button inside the lootbox buy window opens the LootboxShopUI.
            TapChild(shop.LootboxBuyWindowUI, "_buyButton");
            PopUp[] windows = { blackMarks, SimpleUI.SimpleUI.Instance.Get<CoinsShopUI>(), shop.GetComponentInChildren<LootboxShopUI>() };
            Assert.All(windows, window => Assert.True(window.gameObject.activeInHierarchy));

            foreach (var window in windows)
            {
                // TapChild takes a path, here the close button under each window's Panel.
                TapChild(window, "Panel/CloseButton");
            }
            // One frame after the taps lets the closes take effect before activeSelf is checked.
            EngineLoop.Frame();

            Assert.All(windows, window => Assert.False(window.gameObject.activeSelf));
        }

        [Fact]
        public void TheBlackMarkPanelListsItsRow()
        {
            StartFresh();
            var panel = SimpleUI.SimpleUI.Instance.GetOrCreate<BlackMarkPanel>();

            panel.Show();
            var row = panel.GetComponentsInChildren<BlackMarkObject>().Single();
            Assert.Equal("5", row.transform.Find("_counter").GetComponent<TMPro.TextMeshProUGUI>().text);
        }

        [Fact]
        public void AnActiveSpecialOfferShowsItsTextsAndListsItsPackInTheShop()
        {
            var core = StartFresh();
            // The offer is started in its module before the UI shows it and before the shop opens.
            core.Get<SpecialOfferModule>().StartOffer("offer_starter");
            var offer = SimpleUI.SimpleUI.Instance.GetOrCreate<SpecialOfferUI>();

            offer.Show("offer_starter");
            Assert.Equal("Starter offer", offer.transform.Find("_offerName").GetComponent<TMPro.TextMeshProUGUI>().text);

            var content = OpenShop().GetShopContents().GetShopContent(ShopManagerUI.ShopType.Best);
            Assert.Contains(Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<ShopContentObject>()),
                row => row != null && NameOf(row) == "Starter offer");
        }

        [Fact]
        public void TheCoinsRowOfferedWhenMoneyRunsShortAddsNoCoinsWhileTheStoreAnswersUnpaid()
        {
            var core = StartFresh();
            OpenShop();
            var money = core.Get<MoneyModule>();
            // The row the coins window buys from; its InappID is what the store reports as failed.
            var coinsRow = Definitions.Get<ShopResource>("shop_coins_small");
            var before = money.GetMoneyAmount();
            var unpaid = new List<string>();
            // Every product id the store reports as failed lands in this list.
            StoreManager.Instance.onPurchaseFailed += unpaid.Add;

            Assert.False(money.SpendMoney((uint)before + 10));
            var coinsWindow = SimpleUI.SimpleUI.Instance.GetOrCreate<CoinsShopUI>();
            // Shown for the same amount the refused spend asked for.
            coinsWindow.Show((uint)before + 10);
            Assert.True(coinsWindow.gameObject.activeInHierarchy);
            TapChild(coinsWindow, "_buyButton");
            EngineLoop.Frame();

            // Exactly one failure, for that row's product: the tap reached the store and was
            // answered unpaid.
            Assert.Equal(new[] { coinsRow.InappID }, unpaid);
            // No coins arrive, neither in the balance nor in the mail.
            Assert.Equal(before, money.GetMoneyAmount());
            Assert.Equal(0, core.Get<MailStorageModule>().GetItemCountByID("coins"));
        }

        [Fact]
        public void ALootboxBoughtInTheLootboxWindowStaysOutOfTheMailUnpaidOrWithAReceiptTheGamesKeyDidNotSign()
        {
            var core = StartFresh();
            var shop = OpenShop();
            var mail = core.Get<MailStorageModule>();
            var content = shop.GetShopContents().GetShopContent(ShopManagerUI.ShopType.Best);
            var row = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<ShopContentObject>())
                .First(r => r != null && NameOf(r) == "Common lootbox");
            var unpaid = new List<string>();
            StoreManager.Instance.onPurchaseFailed += unpaid.Add;

            // The lootbox offer is reached through the row's buy button, the buy window's buy
            // button, then the first offer in _lootboxContent.
            TapChild(row, "_buyButton");
            TapChild(shop.LootboxBuyWindowUI, "_buyButton");
            var lootboxShop = shop.GetComponentInChildren<LootboxShopUI>(true);
            var offer = lootboxShop.transform.Find("_lootboxContent").GetChild(0).GetComponent<LootBoxObject>();
            TapChild(offer, "_buyButton");
            EngineLoop.Frame();

            // The first tap fails unpaid and puts nothing in the mail.
            Assert.Equal(new[] { "lootbox_common" }, unpaid);
            Assert.Equal(0, mail.GetItemCountByID("lootbox_common"));

            TapChild(offer, "_buyButton");
            // Completes the second purchase with a receipt signed by a fresh key, not the game's.
            UnityPurchasing.CompletePurchaseForTest("lootbox_common", "GPA.1", SignedReceipt("lootbox_common"));
            EngineLoop.Frame();

            // The second tap and the completed purchase add two more failures, three in all, and
            // still no lootbox reaches the mail.
            Assert.Equal(new[] { "lootbox_common", "lootbox_common", "lootbox_common" }, unpaid);
            Assert.Equal(0, mail.GetItemCountByID("lootbox_common"));
        }

        [Fact]
        public void ALootboxInTheMailOpensFromTheMailTabIntoItsRolledItemsAndARerollCostsCoinsAndIsRefusedWithoutThem()
        {
            var core = StartFresh();
            var shop = OpenShop();
            var mail = core.Get<MailStorageModule>();
            var money = core.Get<MoneyModule>();
            // Spends the whole balance so the first reroll finds no coins.
            money.SpendMoney((uint)money.GetMoneyAmount());
            mail.AddLootbox("lootbox_common", 1, "LootboxFromTrade");
            // One frame so the mail tab lists the lootbox row.
            EngineLoop.Frame();

            var row = RowOf<MailShopObject>(shop, ShopManagerUI.ShopType.Mail);
            TapChild(row, "_openButton");
            var window = shop.LootboxBuyWindowUI;
            // _openButoon is the button's name as the window has it.
            TapChild(window, "_openButoon");

            // Opening removes the lootbox from the mail and puts its rolled items there instead.
            Assert.Equal(0, mail.GetItemCountByID("lootbox_common"));
            var rolled = mail.GetAllItems().Sum(m => m.Count.Value);
            Assert.True(rolled > 0);

            var firstRoll = mail.GetAllItems().Select(m => m.ItemId + m.Count.Value).ToList();
            // With no coins the reroll is refused and the rolled items stay as they were.
            TapChild(window, "_rerollButton");
            Assert.Equal(firstRoll, mail.GetAllItems().Select(m => m.ItemId + m.Count.Value));

            money.AddMoney(10);
            TapChild(window, "_rerollButton");
            // With 10 coins a reroll goes through and costs 1, leaving 9.
            Assert.Equal(9, money.GetMoneyAmount());
            Assert.True(mail.GetAllItems().Sum(m => m.Count.Value) > 0);
        }

        [Fact]
        public void TheAdRowsWatchButtonGivesNothingWhenNoAdIsReady()
        {
            var core = StartFresh();
            var shop = OpenShop();
            var adChest = Definitions.Get<ShopResource>("shop_ad_chest");
            var item = RowOf<ResourceContentObject>(shop, ShopManagerUI.ShopType.Resource).transform.Find("_resItem1").GetComponent<ShopResourceItem>();

            // Checked first, so the empty mail below is the no-ad case.
            Assert.False(AdsManager.Instance.RewardedVideoReady());
            TapChild(item, "_button");
            EngineLoop.Frame();

            Assert.Empty(core.Get<MailStorageModule>().GetAllItems());
            // The row's purchase counter is untouched, still at PossibleBuyCounter.
            Assert.Equal(adChest.PossibleBuyCounter, core.Get<ShopModule>().BuyCounterLeft(adChest));
        }

        [Fact]
        public void AReceiptVerifiesOnlyUntouchedAndAgainstTheKeyThatSignedIt()
        {
            using (var signer = System.Security.Cryptography.RSA.Create(2048))
            using (var other = System.Security.Cryptography.RSA.Create(2048))
            {
                // Base64 of the DER SubjectPublicKeyInfo, the form in which VerifyReceipt takes
                // the key.
                var key = Convert.ToBase64String(signer.ExportSubjectPublicKeyInfo());
                var otherKey = Convert.ToBase64String(other.ExportSubjectPublicKeyInfo());
                Func<string, string> sign = json => Sign(signer, json);
                // A receipt with an orderId is verified as paid; the one without it is answered as
                // a sandbox receipt.
                var paid = "{\"orderId\":\"GPA.1\",\"productId\":\"coins_small\"}";
                var test = "{\"productId\":\"coins_small\"}";
                var results = new List<ReceiptVerificationStatus>();

                AntiCheat.VerifyReceipt(paid, sign(paid), key, results.Add);
                AntiCheat.VerifyReceipt(test, sign(test), key, results.Add);
                // Changing the JSON after signing breaks the signature, as does checking against a
                // key that did not sign it.
                AntiCheat.VerifyReceipt(paid.Replace("coins_small", "starter_pack"), sign(paid), key, results.Add);
                AntiCheat.VerifyReceipt(paid, sign(paid), otherKey, results.Add);
                // A key text that does not parse as a public key gives InvalidKey rather than a
                // signature result.
                AntiCheat.VerifyReceipt(paid, sign(paid), "YOUR_LICENSE_KEY", results.Add);

                Assert.Equal(new[]
                {
                    ReceiptVerificationStatus.SuccessfullyVerified, ReceiptVerificationStatus.SandboxReceipt,
                    ReceiptVerificationStatus.InvalidSignature, ReceiptVerificationStatus.InvalidSignature,
                    ReceiptVerificationStatus.InvalidKey
                }, results);
            }
        }

        // Signs a receipt's JSON as Google Play does.
        private static string Sign(System.Security.Cryptography.RSA key, string json)
        {
            // SHA-1 with PKCS#1 v1.5 padding over the UTF-8 bytes, returned as base64.
            return Convert.ToBase64String(key.SignData(System.Text.Encoding.UTF8.GetBytes(json),
                System.Security.Cryptography.HashAlgorithmName.SHA1, System.Security.Cryptography.RSASignaturePadding.Pkcs1));
        }

        // A Google Play receipt as the store hands it on, signed by a key that is not the game's.
        private static string SignedReceipt(string productId)
        {
            // The purchase data that gets signed.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
            {
                { "orderId", "GPA.1" }, { "productId", productId }, { "purchaseToken", "token" }
            });
            using (var rsa = System.Security.Cryptography.RSA.Create(2048))
            {
                var signature = Sign(rsa, json);
                // Each layer is serialized to a string and placed inside the next, so Payload and
                // its json are JSON strings inside JSON, as Unity IAP wraps a Google Play receipt.
                var payload = Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "json", json }, { "signature", signature }
                });
                return Newtonsoft.Json.JsonConvert.SerializeObject(new Dictionary<string, string>
                {
                    { "Store", "GooglePlay" }, { "TransactionID", "GPA.1" }, { "Payload", payload }
                });
            }
        }
    }
}
