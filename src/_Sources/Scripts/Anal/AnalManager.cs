/*
 * Reports game events to two analytics services. Each event goes to DevToDev as a custom event
 * with named string parameters, and to Google Analytics under the category "Game" with the same
 * parameters joined into one label. Each public method picks an event name and builds its
 * parameters with Param. Dictionaries of rewards, items or trade progress are flattened by
 * Describe into one parameter string. Init only sets the Inited flag.
 */
using System.Collections.Generic;
using System.Text;
using ConcreteSharedLogic.src.Modules;
using DevToDev;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace Anal
{
    public static class AnalManager
    {
        private const string Category = "Game";

        public static bool Inited { get; private set; }

        public static void Init()
        {
            Inited = true;
        }

        public static void TokenInfo(string token)
        {
            Send("TokenInfo", Param("token", token));
        }

        public static void TutorialSteps(TutorialStep step)
        {
            // The tutorial step is also reported as a number to DevToDev's own tutorial tracking,
            // before the custom event that carries the step's name.
            DevToDev.Analytics.Tutorial((int)step);
            Send("TutorialSteps", Param("step", step.ToString()));
        }

        public static void PushLvlUp(int lvl, long money)
        {
            // Int and long arguments such as lvl and money both take the long overload of Param
            // and are sent as decimal digits.
            Send("LvlUp", Param("lvl", lvl), Param("money", money));
        }

        public static void PlayerDied(int lvl, string cause, string scene)
        {
            Send("PlayerDied", Param("lvl", lvl), Param("cause", cause), Param("scene", scene));
        }

        public static void OnEnterIsland(string scene, int lvl)
        {
            Send("EnterIsland", Param("scene", scene), Param("lvl", lvl));
        }

        public static void OnFastTravelForMoney(long energyCount, long currentEnergy)
        {
            Send("FastTravelForMoney", Param("energy", energyCount), Param("currentEnergy", currentEnergy));
        }

        public static void OnInventoryOpen(int lvl, string scene)
        {
            Send("InventoryOpen", Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnCraftOpen(int lvl, string scene)
        {
            Send("CraftOpen", Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnCraft(string productId, int count, int lvl, string scene)
        {
            Send("Craft", Param("item", productId), Param("count", count), Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnQuestOpen(int activeQuests, int lvl, string scene)
        {
            Send("QuestOpen", Param("activeQuests", activeQuests), Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnSettingsOpen(int lvl, string scene)
        {
            Send("SettingsOpen", Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnFBClick()
        {
            Send("FBClick");
        }

        public static void OnLanguageChange(int language)
        {
            Send("LanguageChange", Param("language", language));
        }

        public static void OnGraphChange(int quality)
        {
            Send("GraphChange", Param("quality", quality));
        }

        public static void OnSensChange(int sensitivity)
        {
            Send("SensChange", Param("sensitivity", sensitivity));
        }

        public static void OnBuildShow(bool show, int lvl, string scene)
        {
            // A single method covers two events: the flag picks BuildShow or BuildHide, and both
            // carry the same parameters.
            Send(show ? "BuildShow" : "BuildHide", Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnBuild(string itemId, int lvl, string scene)
        {
            Send("Build", Param("item", itemId), Param("lvl", lvl), Param("scene", scene));
        }

        public static void OnRemove(string itemId, int lvl, string scene)
        {
            Send("Remove", Param("item", itemId), Param("lvl", lvl), Param("scene", scene));
        }

        public static void BuildSiteUpdate(string tradeName, Dictionary<int, TradeIteInfo> info, int lvl, string scene)
        {
            // Trade progress is flattened as key:Added/Needed pairs. An entry 1 with Added 3 and
            // Needed 5 gives "1:3/5".
            Send("BuildSiteUpdate", Param("trade", tradeName), Param("info", Describe(info)), Param("lvl", lvl), Param("scene", scene));
        }

        public static void BuildSiteComplete(string tradeName, int lvl, string scene)
        {
            Send("BuildSiteComplete", Param("trade", tradeName), Param("lvl", lvl), Param("scene", scene));
        }

        public static void TradeStarted(string tradeId, int lvl, Dictionary<int, TradeIteInfo> info)
        {
            Send("TradeStarted", Param("trade", tradeId), Param("lvl", lvl), Param("info", Describe(info)));
        }

        public static void TradeEnded(string tradeId, int lvl, Dictionary<string, int> reward)
        {
            // A reward of wood 5 and stone 2 becomes "wood:5,stone:2", in the dictionary's
            // enumeration order.
            Send("TradeEnded", Param("trade", tradeId), Param("lvl", lvl), Param("reward", Describe(reward)));
        }

        public static void DayilyRewardGet(int day, Dictionary<string, int> reward, int lvl)
        {
            Send("DailyRewardGet", Param("day", day), Param("reward", Describe(reward)), Param("lvl", lvl));
        }

        public static void OnOfferShow(string offerId, int lvl)
        {
            Send("OfferShow", Param("offer", offerId), Param("lvl", lvl));
        }

        public static void AdShowFroShop(int lvl, string resourceId)
        {
            Send("AdShowForShop", Param("lvl", lvl), Param("resource", resourceId));
        }

        public static void InAppPurchase(string purchaseId, string purchaseType, int count, long price, string currency)
        {
            Send("InAppPurchase", Param("id", purchaseId), Param("type", purchaseType), Param("count", count), Param("price", price), Param("currency", currency));
        }

        public static void RealPayment(string transactionId, decimal price, string productId, string currency)
        {
            // Decimal has no Param overload, so the price is formatted here with the invariant
            // culture. This keeps a dot as the separator, so 4.99 is sent as "4.99" in any locale.
            Send("RealPayment", Param("transaction", transactionId), Param("price", price.ToString(System.Globalization.CultureInfo.InvariantCulture)), Param("product", productId), Param("currency", currency));
        }

        public static void LootboxGet(string source, string lootboxId, long count, long total)
        {
            Send("LootboxGet", Param("source", source), Param("lootbox", lootboxId), Param("count", count), Param("total", total));
        }

        public static void LootboxOpen(string lootboxId, int rerolls, long rerollCost, Dictionary<string, int> items)
        {
            Send("LootboxOpen", Param("lootbox", lootboxId), Param("rerolls", rerolls), Param("rerollCost", rerollCost), Param("items", Describe(items)));
        }

        public static void MailboxLootboxReward(string lootboxId, string itemId, long count)
        {
            Send("MailboxLootboxReward", Param("lootbox", lootboxId), Param("item", itemId), Param("count", count));
        }

        public static void MailObjectGet(string itemId, long added, long left, int lvl)
        {
            Send("MailObjectGet", Param("item", itemId), Param("added", added), Param("left", left), Param("lvl", lvl));
        }

        public static void BlackMarkGet(string source, string inappId, long amount, long total, int lvl, string scene)
        {
            Send("BlackMarkGet", Param("source", source), Param("inapp", inappId), Param("amount", amount), Param("total", total), Param("lvl", lvl), Param("scene", scene));
        }

        public static void BlackMarkSpend(long total, int lvl, string scene)
        {
            Send("BlackMarkSpend", Param("total", total), Param("lvl", lvl), Param("scene", scene));
        }

        private static KeyValuePair<string, string> Param(string key, string value)
        {
            // A null value is sent as an empty string, so both services get a parameter and the
            // label shows it as "key=".
            return new KeyValuePair<string, string>(key, value ?? string.Empty);
        }

        private static KeyValuePair<string, string> Param(string key, long value)
        {
            return new KeyValuePair<string, string>(key, value.ToString());
        }

        /// <summary>
        /// A null or empty dictionary gives an empty string. TradeIteInfo values are written as
        /// Added/Needed, and every other value by its ToString.
        /// </summary>
        private static string Describe<TKey, TValue>(Dictionary<TKey, TValue> values)
        {
            if (values == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            foreach (var pair in values)
            {
                // A comma goes only between pairs, with none leading or trailing.
                if (builder.Length > 0)
                {
                    builder.Append(',');
                }

                // The type test runs per value, so one generic method serves both the TradeIteInfo
                // dictionaries and the string-to-int ones.
                var info = pair.Value as TradeIteInfo;
                builder.Append(pair.Key).Append(':').Append(info != null ? info.Added + "/" + info.Needed : pair.Value.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Every parameter goes into the DevToDev parameters and into a label of key=value pairs
        /// split by semicolons. PushLvlUp(5, 100) gives the label "lvl=5;money=100". An event
        /// without parameters, such as FBClick, sends an empty label.
        /// </summary>
        private static void Send(string eventName, params KeyValuePair<string, string>[] values)
        {
            var eventParams = new CustomEventParams();
            var label = new StringBuilder();
            foreach (var pair in values)
            {
                eventParams.AddParam(pair.Key, pair.Value);
                if (label.Length > 0)
                {
                    label.Append(';');
                }

                label.Append(pair.Key).Append('=').Append(pair.Value);
            }

            DevToDev.Analytics.CustomEvent(eventName, eventParams);
            // Google Analytics gets the parameters only as this single label string, while
            // DevToDev gets them as separate parameters.
            GoogleAnalyticsService.SendEvent(Category, eventName, label.ToString());
        }
    }
}
