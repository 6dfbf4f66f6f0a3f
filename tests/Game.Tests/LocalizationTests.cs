/*
 * Checks the game's localization tables from two sides, all read through Table. The first test
 * starts a new player, switches the settings dropdown to each language, opens the settings, quest,
 * craft and shop screens, and asserts each one shows some text of that language and no key or
 * replaced English text. The second test compares every table with the English one for keys, empty
 * texts and numbered placeholders. It then asserts that every key the scripts and definitions
 * produce exists in English. Dispose stops the host after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ConcreteSharedLogic.src.Items;
using Newtonsoft.Json;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SimpleUI.Craft;
using TMPro;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The game's texts in the four languages of the settings' list.
    [Collection("Engine")]
    public class LocalizationTests : IDisposable
    {
        /// <summary>
        /// The first test sets the settings dropdown to (int)language, so each member's value is
        /// taken as its index in that dropdown's list.
        /// </summary>
        private static readonly GameLocalization.LanguageType[] Languages =
            (GameLocalization.LanguageType[])Enum.GetValues(typeof(GameLocalization.LanguageType));

        public void Dispose()
        {
            StopHost();
        }

        // A language's key-to-text table, from the file the game loads.
        private static Dictionary<string, string> Table(GameLocalization.LanguageType language)
        {
            // The file is named after the enum member, so for en the path ends in "/en"; a missing
            // file leaves asset null and the next line throws.
            var asset = Resources.Load<TextAsset>($"{GameLocalization.RESOURCE_PATH}/{language}");
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
        }

        // A text as a screen shows it: the table's line breaks made, the case aside (item hints show names in capitals).
        private static string Shown(string text)
        {
            // Screen and table texts both pass through this, so case and outer whitespace never
            // decide a match: "Play\\nnow " becomes "PLAY\nNOW".
            return text.Replace("\\n", "\n").Trim().ToUpperInvariant();
        }

        [Fact]
        public void EachLanguageOfTheSettingsListShowsTheScreensTextsInItAndNoKeyRaw()
        {
            StartNewPlayerOnHomeIsland();
            var hud = SimpleUI.SimpleUI.Instance.Get<HUDView>();
            var english = Table(GameLocalization.LanguageType.en);
            // English keys in shown form, so a screen showing a raw key in any case is caught.
            var keys = new HashSet<string>(english.Keys.Select(Shown));
            // Needs at least one underscore: "QUEST_TITLE" matches, "QUEST" does not; because
            // Shown uppercases first, "daily_month_1" matches too.
            var looksLikeKey = new Regex(@"^[A-Z0-9]+(_[A-Z0-9]+)+$");

            // English last, the language a new player's game starts in here.
            foreach (var language in Languages.OrderBy(l => l == GameLocalization.LanguageType.en))
            {
                var table = Table(language);
                // True when this language lacks the key or shows a different text for it.
                bool Differs(string key, string text)
                {
                    return !table.TryGetValue(key, out var own) || Shown(own) != Shown(text);
                }
                // English texts this language replaces; a text shared under the same key, such as
                // "OK", stays out so common words don't fail the check; for English the set is
                // empty.
                var untranslated = new HashSet<string>(english.Where(p => Differs(p.Key, p.Value)).Select(p => Shown(p.Value)));
                // For English every text counts; for the others only texts differing from English,
                // so the first assertion proves the language really changed.
                var translated = new HashSet<string>(table.Where(p => language == GameLocalization.LanguageType.en || Differs(p.Key, english[p.Key]))
                    .Select(p => Shown(p.Value)));

                void Check(Component screen)
                {
                    // Gathers legacy Text and TextMeshPro strings from active children and drops
                    // empty ones.
                    var shown = screen.GetComponentsInChildren<Text>().Select(t => t.text)
                        .Concat(screen.GetComponentsInChildren<TMP_Text>().Select(t => t.text))
                        .Select(Shown).Where(t => t != "").ToList();
                    var where = $"{language} {screen.name}: {string.Join(" | ", shown)}";
                    // At least one visible text must belong to this language.
                    Assert.True(shown.Any(translated.Contains), where);
                    // No visible text may be a key, look like one, or be English that this
                    // language replaces.
                    Assert.False(shown.Any(t => keys.Contains(t) || looksLikeKey.IsMatch(t) || untranslated.Contains(t)), where);
                }

                // After each tap, one engine frame passes before the screen is fetched, so the
                // view exists when it is read.
                TapChild(hud, "SettingsButton");
                EngineLoop.Frame();
                var settings = SimpleUI.SimpleUI.Instance.Get<SettingsUI>();
                // English comes last, so the first assignment changes the value; Unity's Dropdown
                // raises onValueChanged only when the value actually changes.
                settings.GetComponentInChildren<Dropdown>().value = (int)language;
                Check(settings);
                TapChild(settings, "_exitButton");

                // Quest and craft stay open while the shop is checked, and all three are closed in
                // reverse order below.
                TapChild(hud, "QuestButton");
                EngineLoop.Frame();
                Check(SimpleUI.SimpleUI.Instance.Get<QuestManagerUI>());
                TapChild(hud, "CraftButton");
                EngineLoop.Frame();
                Check(SimpleUI.SimpleUI.Instance.Get<CraftView>());
                TapChild(hud, "ShopButton");
                EngineLoop.Frame();
                var shop = SimpleUI.SimpleUI.Instance.Get<ShopManagerUI>();
                foreach (var tab in new[] { ShopManagerUI.ShopType.Best, ShopManagerUI.ShopType.Resource, ShopManagerUI.ShopType.Gold, ShopManagerUI.ShopType.BlackMark })
                {
                    // Each tab's content is shown and checked in turn.
                    shop.ShowContent(tab);
                    Check(shop);
                }

                TapChild(shop, "_btnClose");
                TapChild(SimpleUI.SimpleUI.Instance.Get<CraftView>(), "_closeButton");
                TapChild(SimpleUI.SimpleUI.Instance.Get<QuestManagerUI>(), "_exitButton");
                // Lets the closes take effect, so the next language starts from the HUD alone.
                EngineLoop.Frame();
            }
        }

        [Fact]
        public void TheFourLanguagesHoldTheSameKeysAndEveryKeyTheGameLocalizes()
        {
            var english = Table(GameLocalization.LanguageType.en);
            var placeholder = new Regex(@"\{\d+\}");
            foreach (var language in Languages)
            {
                var table = Table(language);
                // Ordinal sorting makes the comparison independent of table order; any missing or
                // extra key fails.
                Assert.Equal(english.Keys.OrderBy(k => k, StringComparer.Ordinal), table.Keys.OrderBy(k => k, StringComparer.Ordinal));
                foreach (var pair in english)
                {
                    // A text is empty in a language exactly when it is empty in English.
                    Assert.Equal(pair.Value == "", table[pair.Key] == "");
                    // Placeholders are compared as sorted lists, so "{0} of {1}" and "{1} de {0}"
                    // pass, but dropping {1} fails.
                    Assert.Equal(placeholder.Matches(pair.Value).Select(m => m.Value).OrderBy(p => p),
                        placeholder.Matches(table[pair.Key]).Select(m => m.Value).OrderBy(p => p));
                }
            }

            // Distinct lists a key produced many times only once in the failure.
            Assert.Empty(KeysTheGameLocalizes().Where(k => !english.ContainsKey(k)).Distinct());
        }

        // The keys the game's scripts name, and those they build from its data.
        private static IEnumerable<string> KeysTheGameLocalizes()
        {
            // Walks up from the test output folder to the one holding Game.sln; if none is found,
            // Parent becomes null and the loop throws.
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "Game.sln")))
            {
                root = root.Parent;
            }
            // Only string-literal arguments are caught; keys passed as variables or built at run
            // time come from the definitions below.
            var call = new Regex(@"GameLocalization\.Localize\(\s*""([^""]+)""\s*\)");
            foreach (var file in Directory.EnumerateFiles(Path.Combine(root.FullName, "src"), "*.cs", SearchOption.AllDirectories))
            {
                foreach (Match match in call.Matches(File.ReadAllText(file)))
                {
                    yield return match.Groups[1].Value;
                }
            }
            // Twelve keys, daily_month_1 to daily_month_12.
            for (int month = 1; month <= 12; month++)
            {
                yield return "daily_month_" + month;
            }
            // Only the key for the current build is checked.
            yield return "googleplay_url" + (Constants.IsProVersion ? "_pro" : string.Empty);

            foreach (var item in Definitions.GetAll<GameItem>())
            {
                yield return item.GetNameKey();
                yield return item.GetDescriptionKey();
            }
            foreach (var island in Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.Island>())
            {
                yield return island.GetNameKey();
                yield return island.GetDescriptionKey();
            }
            foreach (var quest in Definitions.GetAll<QuestConfig>())
            {
                yield return quest.GetNameKey();
                yield return quest.GetDescriptionKey();
                foreach (var line in quest.QuestDialogueStart.Concat(quest.QuestDialogueEnd))
                {
                    yield return line;
                }
            }
            foreach (var condition in Definitions.GetAll<QuestConditionsConfig>())
            {
                yield return condition.ConditionInfo;
                yield return condition.ConditionHelpInfo;
            }
            // The Cast lets mobs and prebuilds share one sequence; only their names are keys.
            foreach (var named in Definitions.GetAll<MobsDef>().Cast<Localizable>().Concat(Definitions.GetAll<PreBuilds>()))
            {
                yield return named.GetNameKey();
            }
            foreach (var chest in Definitions.GetAll<IslandChests>())
            {
                yield return chest.Id;
            }
            foreach (var trade in Definitions.GetAll<TradeConfig>())
            {
                yield return trade.Description;
            }
            // Each build item's resource ids are used directly as keys.
            foreach (var resource in Definitions.GetAll<BuildItem>().SelectMany(b => b.Resources.Keys))
            {
                yield return resource;
            }
            foreach (var furniture in Definitions.GetAll<FurnituresItems>())
            {
                // A furniture with Floor 2 needs "canBuild_on_tier2_floor".
                yield return string.Format("canBuild_on_tier{0}_floor", furniture.Floor);
            }
            foreach (var row in Definitions.GetAll<ShopResource>())
            {
                yield return row.id + "_nameKey";
                yield return row.id + "_descriptionKey";
                // Gold and BlackMark rows need a counter key, every other shop type a masterpack
                // description: id "x" of type Gold gives "x_counterKey".
                yield return row.id + (row.ShopType == "Gold" || row.ShopType == "BlackMark" ? "_counterKey" : "_masterpackDescriptionKey");
                yield return row.SpecialOffer + "_key";
            }
            foreach (var offer in Definitions.GetAll<SpecialOfferConfig>())
            {
                yield return offer.Id + "_nameKey";
                yield return offer.Id + "_masterpackDescriptionKey";
            }
            // A failed purchase's window is titled with its product.
            var products = Definitions.GetAll<ShopResource>().Select(r => r.InappID)
                .Concat(Definitions.GetAll<SpecialOfferConfig>().Select(o => o.InappID))
                .Concat(Definitions.GetAll<LootboxConfig>().Select(l => l.InappID));
            // Empty product ids are skipped; the rest are lowercased, so "PACK_A" needs the key
            // "pack_a".
            foreach (var product in products.Where(p => p != ""))
            {
                yield return product.ToLower();
            }
        }
    }
}
