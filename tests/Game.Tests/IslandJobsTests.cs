using System;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using Core.Building;
using Core.Character.AI;
using Core.Environments;
using Core.Interactions;
using Core.Interactions.Concrete;
using CustomInput;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.Inventory;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.BuildingTests;
using static Game.Tests.IslandWorldTests;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The island's jobs that follow the first steps: furniture in use, the building controls' tabs, a killed mob, respawn.
    [Collection("Engine")]
    public class IslandJobsTests : IDisposable
    {
        public void Dispose()
        {
            StopHost();
        }

        // One of the item from the cheats panel: the item chosen in its list and its first add button tapped.
        private static void CheatItem(string itemId)
        {
            // Item ids are matched against the cheats list's option text as written.
            IslandToolsAndAnimalsTests.CheatItems(itemId, "_add10");
        }

        private static void Tap(Component item)
        {
            item.GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
        }

        [Fact]
        public void APlacedChestOpensWithTheAttackButtonBesideTheInventoryAndKeepsWhatIsPutInIt()
        {
            // The chest and wood come from the cheats panel, not from direct module calls.
            var core = StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            CheatItem("chest_wood");
            CheatItem("wood");
            WalkOntoTheRaftAndLookDown(player);
            UnityEngine.Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            // One frame lets the building controls come up before an entry is chosen.
            EngineLoop.Frame();
            PlaceWithTheBuildButton(ChestEntry());
            var chest = PlacedChest().GetComponent<BoxInteraction>();
            // The chest placed in front is the current selection, so the attack button acts on it.
            Assert.Same(chest, AbstractInteraction.CurrentSelected);

            // The attack button opens it: its own slots beside the inventory; the wood tapped, then the chest's first slot.
            TapAttack();
            var view = SimpleUI.SimpleUI.Instance.Get<InventoryView>();
            Assert.True(view.gameObject.activeSelf);
            // The screen shows the chest's own storage, whose index is the chest's id.
            Assert.Equal(chest.Id, view.GetOtherInventoryIndex());
            var elements = view.GetComponentsInChildren<InventoryElement>(true);
            // The chest shows one element per slot of its furniture definition.
            Assert.Equal(Definitions.Get<FurnituresItems>("chest_wood").Slots, elements.Count(e => e.StorageIndex == chest.Id));
            // First tap on a wood stack in the inventory, then on the chest's first slot.
            Tap(elements.First(e => e.StorageIndex == 0 && e.Item != null && e.Item.Id == "wood"));
            Tap(elements.First(e => e.StorageIndex == chest.Id && e.IndexOfStack == 0));
            Assert.Equal(1, core.Get<StoragesModule>().Count(chest.Id, "wood"));

            // The player closes the game and starts it again.
            Application.Quit();
            // The quit is processed on this frame, before the host starts again.
            EngineLoop.Frame();
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            var loaded = PlacedChest().GetComponent<BoxInteraction>();
            // After the restart the storages are read through the instance again, not through the
            // first run's `core`.
            Assert.Equal(1, UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().Count(loaded.Id, "wood"));
        }

        [Fact]
        public void TheBuildingControlsTabsLeadFromBuildingAFoundationToItsUpgrade()
        {
            StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            IslandToolsAndAnimalsTests.CheatItems("plank", "_add20");
            IslandToolsAndAnimalsTests.CheatItems("stone", "_add20");

            // The builds' tab, a foundation beside the raft and the build button.
            var raft = ChooseAFoundationBesideTheRaft(player);
            // The build button is a custom button, pressed down and then released.
            var build = CustomButton.AllButtons1["Build"];
            build.OnPointerDown(new PointerEventData());
            build.OnPointerUp(new PointerEventData());
            // Two frames let the build land before the foundation is looked up under the raft's
            // deck.
            RunFrames(2);
            var foundation = raft.Find("Deck").GetComponentInChildren<BuildUnit>();

            // The upgrades' tab: the foundation in front is chosen and its next level's cost shown.
            TapTab("Upgrades");
            RunFrames(2);
            Assert.Same(foundation.GetComponent<BuildInteraction>(), AbstractInteraction.CurrentSelected);
            var upgrade = UnityEngine.Object.FindObjectOfType<SimpleUI.BuildingShower>().UpgradeUI;
            Assert.Contains(GameLocalization.Localize("stone") + " x4", upgrade.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);

            // Its upgrade button takes the cost and raises the foundation a level.
            upgrade.transform.Find("UpgradeButton").GetComponent<Button>().onClick.Invoke();
            // The upgrade takes the foundation from level 1 to level 2.
            Assert.Equal(2, foundation.GetLevel());
            Assert.Equal(6, UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count("stone"));
        }

        [Fact]
        public void EachFurnitureIsChosenInTheBuildingControlsAndAWorkbenchIsPlacedUpToItsLimit()
        {
            var core = StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            var furniture = new[] { "workbench", "mail_box", "palm_decor", "oven_stone" };
            foreach (var id in furniture)
            {
                CheatItem(id);
            }
            WalkOntoTheRaftAndLookDown(player);
            UnityEngine.Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();

            // Each one chosen in the furniture's tab, open first, is held in front of the player to be placed.
            var entries = UnityEngine.Object.FindObjectOfType<FurnManager>().GetComponentsInChildren<SimpleUI.FurnUnitUI>(true);
            foreach (var id in furniture)
            {
                // Turning an entry's toggle on makes exactly one enabled FurnUnit, the held
                // preview. It must carry that entry's id.
                entries.Single(e => e.GetID() == id).GetToggle().isOn = true;
                RunFrames(2);
                Assert.Equal(id, UnityEngine.Object.FindObjectsOfType<FurnUnit>().Single(u => u.enabled).GetID());
            }

            // The stone oven is placed with the build button; the workbench, at its limit of one with the raft's own, is refused.
            PlaceWithTheBuildButton(entries.Single(e => e.GetID() == "oven_stone"));
            // Exactly one stone oven is placed, and it leaves the inventory.
            Assert.Single(GameObject.FindGameObjectsWithTag("Furniture"), f => f.GetComponent<FurnUnit>().GetID() == "oven_stone");
            Assert.Equal(0, core.Get<PlayerInventoryModule>().Count("oven_stone"));
            // The workbench is refused at its limit and stays in the inventory. The refusal shows
            // as a small notification on the HUD.
            PlaceWithTheBuildButton(entries.Single(e => e.GetID() == "workbench"));
            Assert.Equal(1, core.Get<PlayerInventoryModule>().Count("workbench"));
            var shown = SimpleUI.SimpleUI.Instance.Get<HUDView>().transform.Find("SmallNotifications")
                .GetComponentsInChildren<SimpleUI.NotificationView>(true).Where(n => n.IsShowing);
            // The notification's text is compared with the localized limit message, not with a
            // key.
            Assert.Contains(GameLocalization.Localize("BuildingUI_LimitReached"), shown.Select(n => n.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text));
        }

        [Fact]
        public void TheKilledCrabGivesItsExperienceAndItsBodyHoldsItsDropOpenedWithTheAttackButton()
        {
            StartOnIsland1();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var player = GameObject.FindWithTag("Player");

            // The player turns round, walks up to the crab, looks down at it, strikes it and steps back.
            var crab = UnityEngine.Object.FindObjectOfType<IslandMapTool>().GetComponentsInChildren<IslandMob>().Single(m => m.GetMobID() == "crab");
            var experience = core.Get<ExperienceModule>().GetXP();
            WalkUpTo(player, crab);
            TapAttack();
            // The player steps back until 2.5 units along z from the crab.
            Push(new Vector2(0f, -80f), () => player.transform.position.z - crab.transform.position.z >= 2.5f, 150);

            // Set on him, the crab comes to the player, who stands still and holds the attack button until it dies.
            RunFrames(60);
            var stand = player.transform.position;
            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => crab.IsDead, 700);
            attack.OnPointerUp(new PointerEventData());
            // The player must not have moved while the attack button was held.
            Assert.Equal(stand, player.transform.position);
            // One frame lets the body become the current selection.
            EngineLoop.Frame();

            var kind = Definitions.GetAll<MobsDef>().Single(m => m.Id == "crab");
            // The experience rises by exactly the crab definition's exp.
            Assert.Equal(experience + kind.exp, core.Get<ExperienceModule>().GetXP());
            Assert.DoesNotContain(crab.GetComponent<HumanoidInput>(), HumanoidInput.HumanoidEnemyList);

            // The body, in front, holds the drop in a storage of the crab's slots; the attack button opens it, and all is taken.
            var body = Assert.IsType<BoxInteraction>(AbstractInteraction.CurrentSelected);
            // The body is the crab's own game object, not a spawned one.
            Assert.Same(crab.gameObject, body.gameObject);
            var stacks = core.Get<StoragesModule>().GetAllElements(body.Id);
            // The body's storage has one stack per slot of the crab's definition, empty ones
            // included.
            Assert.Equal(kind.Slots, stacks.Count);
            // Stacks are summed per item and empty ones skipped. Two stacks of 2 and 3 of one item
            // give 5.
            var drop = stacks.Where(s => !s.IsEmpty()).GroupBy(s => s.ItemId).ToDictionary(g => g.Key, g => g.Sum(s => s.Count));
            Assert.NotEmpty(drop);
            TapAttack();
            var view = SimpleUI.SimpleUI.Instance.Get<InventoryView>();
            Assert.True(view.gameObject.activeSelf);
            Assert.Equal(body.Id, view.GetOtherInventoryIndex());
            view.GetTakeAllBtnRect().GetComponent<Button>().onClick.Invoke();
            // Each inventory count equals the drop, so the player held none of these items before.
            Assert.All(drop, item => Assert.Equal(item.Value, core.Get<PlayerInventoryModule>().Count(item.Key)));
        }
    }
}
