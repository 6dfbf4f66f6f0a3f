/*
 * Drives the game's screens through their buttons and handlers, as a player's tap would, and
 * checks the modules behind them. xUnit builds a new instance for each test, so the constructor
 * starts a new player on the home island and Dispose stops the host again. HUD buttons go through
 * TapHud, which runs one frame after the tap. Inventory items and trade requirements are tapped by
 * calling their touch handler directly.
 */
using System;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SharedLogic.Extensions;
using SimpleUI.Craft;
using SimpleUI.Inventory;
using SimpleUI.Inventory.Trading;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The screens as a new player meets them: the game started as the host starts it, every layout from the project's prefab files.
    [Collection("Engine")]
    public class ScreensFromStartTests : IDisposable
    {
        /// <summary>
        /// The running game's module container; tests read modules from it to check what a screen
        /// did.
        /// </summary>
        private readonly SharedLogicCore _core;
        private readonly HUDView _hud;

        public ScreensFromStartTests()
        {
            _core = StartNewPlayerOnHomeIsland();
            _hud = SimpleUI.SimpleUI.Instance.Get<HUDView>();
        }

        public void Dispose()
        {
            StopHost();
        }

        private static T Screen<T>() where T : Component
        {
            return SimpleUI.SimpleUI.Instance.Get<T>();
        }

        private void TapHud(string buttonName)
        {
            TapChild(_hud, buttonName);
            EngineLoop.Frame();
        }

        private static void Tap(Component item)
        {
            // Calls the item's click handler with an empty event, bypassing raycasts, so the item
            // needs no on-screen position but must carry a UIGameItemTouchHandler.
            item.GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
        }

        [Fact]
        public void TheHudsButtonsOpenTheQuestShopSettingsAndCraftScreens()
        {
            TapHud("QuestButton");
            Assert.True(Screen<QuestManagerUI>().gameObject.activeInHierarchy);
            TapHud("ShopButton");
            Assert.True(Screen<ShopManagerUI>().gameObject.activeInHierarchy);
            TapHud("SettingsButton");
            Assert.True(Screen<SettingsUI>().gameObject.activeInHierarchy);
            TapHud("CraftButton");
            Assert.True(Screen<CraftView>().gameObject.activeInHierarchy);
        }

        [Fact]
        public void TheCraftScreenCraftsAnAxeFromHeldWoodAndStoneAndRefusesWithoutThem()
        {
            var inventory = _core.Get<PlayerInventoryModule>();
            var craft = _core.Get<CraftModule>();
            TapHud("CraftButton");
            var view = Screen<CraftView>();
            var craftButton = view.GetRectOfCraftButton().GetComponent<Button>();

            // With nothing in the inventory the craft is refused: no process starts and the view
            // shows its notification.
            view.NotifyOnSelect("axe_stone");
            craftButton.onClick.Invoke();
            Assert.Null(craft.GetState().ActiveProcess);
            Assert.True(view.GetComponentInChildren<SimpleUI.NotificationView>(true).IsShowing);

            // Three wood and two stone; the zero sum at the end shows the craft used every one of
            // them.
            inventory.Add("wood", 3);
            inventory.Add("stone", 2);
            craftButton.onClick.Invoke();
            Assert.Equal("axe_stone", craft.GetState().ActiveProcess.ResultId);
            // 600 frames give the craft process time to finish, after which it clears and the axe
            // is in the inventory.
            RunFrames(600);

            Assert.Null(craft.GetState().ActiveProcess);
            Assert.Equal(1, inventory.Count("axe_stone"));
            Assert.Equal(0, inventory.Count("wood") + inventory.Count("stone"));
        }

        [Fact]
        public void TheTradeScreenTakesPlanksForABrokenWorkbenchAndRepairsIt()
        {
            var fabriques = _core.Get<FabriquesModule>();
            var broken = _core.Get<BrokenFabriquesModule>();
            // Registering a broken workbench opens a trade for it; the trade's requirements are
            // keyed by the hashed item id, here asking for 4 planks.
            var fabrique = fabriques.RegisterNew("workbench", FabriqueState.Broken);
            var tradeId = broken.GetTradeIdByFabrique(fabrique);
            Assert.Equal(4, _core.Get<ItemsTradeModule>().GetInfo(tradeId)["plank".ComputeHash()].Needed);
            _core.Get<PlayerInventoryModule>().Add("plank", 4);

            var view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            view.ShowWithTrade(tradeId, "prebuild_workbench");
            var requirements = view.GetComponentInChildren<CommonTradeREqurrementsController>();
            var plank = requirements.GetComponentsInChildren<CommonTradeElementWithCount>().Single();
            var completeButton = view.GetComponentsInChildren<Button>(true).First(b => b.name == "_completeButton");
            // One frame lets the view refresh before the complete button, off while the plank
            // requirement is unmet, is checked.
            EngineLoop.Frame();
            Assert.False(completeButton.enabled);

            // e && drops destroyed elements through Unity's object bool check; storage 0, stack 0
            // is the first slot, where the 4 planks went. Selecting it switches the plank
            // requirement's background to its selected sprite.
            Tap(view.GetComponentsInChildren<InventoryElement>(true).Single(e => e && e.StorageIndex == 0 && e.IndexOfStack == 0));
            Assert.Same(plank.SelectedBg, plank.BackGround.sprite);
            // Tapping the requirement hands over the selected planks: all 4 leave the inventory
            // and the complete button turns on.
            Tap(plank);
            EngineLoop.Frame();
            Assert.Equal(0, _core.Get<PlayerInventoryModule>().Count("plank"));
            Assert.True(completeButton.enabled);

            // Collect starts listening before the click, so the single recorded event is the
            // repair's state change.
            var changes = Collect<FabriqueStateChangeEvent>(_core);
            // Completing the trade repairs the workbench: its trade id lookup then answers -1, the
            // trade no longer exists and the view hides.
            completeButton.onClick.Invoke();
            Assert.Single(changes);
            Assert.Equal(-1, broken.GetTradeIdByFabrique(fabrique));
            Assert.Equal(FabriqueState.Normal, fabriques.GetConcreteFabriqueinfo(fabrique).StateOfFabrique);
            Assert.False(_core.Get<ItemsTradeModule>().Exist(tradeId));
            Assert.False(view.gameObject.activeSelf);
        }

        [Fact]
        public void TheCheatsPanelsCommandsChangeTheModules()
        {
            var cheats = UnityEngine.Object.FindObjectOfType<CheatsManager>();
            var money = _core.Get<MoneyModule>();
            var quests = _core.Get<QuestModule>();
            var coins = money.GetMoneyAmount();

            // Each tap of the add-coins button adds exactly one coin.
            TapChild(cheats, "_addCoinsButton");
            Assert.Equal(coins + 1, money.GetMoneyAmount());

            // The first quest of the list, quest_chop, requires quest_first_axe done (GreaterEqual).
            Assert.False(quests.GetQuestState(QuestModule.QuestParameterType.IsRewardTaken, "quest_first_axe"));
            TapChild(cheats, "_takeQuest");
            Assert.True(quests.GetQuestState(QuestModule.QuestParameterType.IsRewardTaken, "quest_first_axe"));
        }

        [Fact]
        public void TheCheatsPanelsHealButtonHealsUpToFullHealth()
        {
            var cheats = UnityEngine.Object.FindObjectOfType<CheatsManager>();
            var stats = _core.Get<PlayerStatsModule>();

            // Two hits and one heal leave health 10 below MaxHealth; the two further heals must
            // end exactly at MaxHealth, so they either fill those 10 exactly or stop at the cap.
            TapChild(cheats, "_doDamageButton");
            TapChild(cheats, "_doDamageButton");
            TapChild(cheats, "_healButton");
            Assert.Equal(PlayerStatsModule.MaxHealth - 10, stats.GetHealth());

            TapChild(cheats, "_healButton");
            TapChild(cheats, "_healButton");
            Assert.Equal(PlayerStatsModule.MaxHealth, stats.GetHealth());
        }
    }
}
