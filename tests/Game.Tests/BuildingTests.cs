/*
 * These are game tests that run against a started host. Each test starts a player, either new on
 * the home island or on Island_1, and finds scene objects. It drives input through helper calls
 * and single engine frames, then checks both the scene components and the module state in the
 * shared logic core. The walking and attack helpers here are shared by the mail-chest tests.
 * TapAttack is internal, so other test classes can call it too.
 */
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using Core.Building;
using Core.Environments;
using Core.Interactions;
using Core.Interactions.Concrete;
using CustomInput;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SimpleUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // Furniture, builds and island objects in a new player's game as the host starts it.
    [Collection("Engine")]
    public class BuildingTests : System.IDisposable
    {
        /// <summary>
        /// xUnit calls Dispose after every test. Stopping the host here means the next test's Start
        /// call builds a fresh game instead of inheriting this one's scene and module state.
        /// </summary>
        public void Dispose()
        {
            StopHost();
        }

        // The island's chest that drops its loot into the mail.
        private static BoxInteraction MailBox()
        {
            // Single throws if the island has no mail storage box or more than one, so a changed
            // island layout fails here rather than in a later assertion.
            return Object.FindObjectOfType<IslandMapTool>().GetComponentsInChildren<BoxInteraction>()
                .Single(b => b.FurnitureType == FurnitureType.mailStorageBox);
        }

        // The player turns round, walks along to the box and up to it until it is selected.
        private static void WalkUpTo(BoxInteraction box)
        {
            var player = GameObject.FindWithTag("Player");
            // The lambda is the condition this swipe works toward: a yaw within 5 degrees of 180.
            // For example, a yaw of 178 gives DeltaAngle -2, whose absolute value 2 is under 5.
            IslandWorldTests.Swipe(new Vector2(40f, 0f), () => Mathf.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 180f)) < 5f);
            // Walks sideways until the player's x is at or past the box's x. Only after that does
            // the forward push below line the player up with the box.
            IslandWorldTests.Push(new Vector2(80f, 0f), () => player.transform.position.x <= box.transform.position.x, 150);
            IslandWorldTests.Push(new Vector2(0f, 80f), () => AbstractInteraction.CurrentSelected == box, 150);
            // Checked after both pushes so that a walk ending without the box selected fails here,
            // with the box named, rather than in the caller's later steps.
            Assert.Same(box, AbstractInteraction.CurrentSelected);
        }

        /// <summary>
        /// The button gets a down and an up with a frame after each. That lets per-frame code see a
        /// press and then a release, not both in the same frame.
        /// </summary>
        internal static void TapAttack()
        {
            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            EngineLoop.Frame();
            attack.OnPointerUp(new PointerEventData());
            EngineLoop.Frame();
        }

        [Fact]
        public void ABrokenFabriqueShowsItsBrokenMeshAndCannotBeRemovedUntilItsTradeRepairsIt()
        {
            var core = StartNewPlayerOnHomeIsland();
            // The returned id is what ties the instantiated unit below to this module entry. The
            // later trade lookup and state read both use it.
            var fabriqueId = core.Get<FabriquesModule>().RegisterNew("workbench", FabriqueState.Broken);
            var unit = Object.Instantiate(Resources.Load<GameObject>("Furnitures/workbench")).GetComponent<FurnUnit>();
            // Setup from the save has to come before the mesh and removal checks, because those
            // reflect the fabrique state registered under the id.
            unit.SetupFromSave(fabriqueId, "workbench");

            Assert.Equal("workbench_broken", unit.GetComponent<MeshFilter>().mesh.name);
            Assert.False(unit.GetComponent<FurnRemoveInteraction>().enabled);
            Assert.Equal(FurnitureType.factory, unit.GetComponent<BoxInteraction>().FurnitureType);

            var broken = core.Get<BrokenFabriquesModule>();
            var tradeId = broken.GetTradeIdByFabrique(fabriqueId);
            // -1 is what the lookup returns for no trade; a broken fabrique is expected to have a
            // repair trade.
            Assert.NotEqual(-1, tradeId);
            broken.RepairByTrade(tradeId);

            Assert.Equal(FabriqueState.Normal, core.Get<FabriquesModule>().GetConcreteFabriqueinfo(fabriqueId).StateOfFabrique);
            // No frame runs between RepairByTrade and these checks. The unit's mesh swap and
            // re-enabled removal must therefore happen within the repair call itself.
            Assert.Equal("workbench_normal", unit.GetComponent<MeshFilter>().mesh.name);
            Assert.True(unit.GetComponent<FurnRemoveInteraction>().enabled);
        }

        [Fact]
        public void ThePlayerSelectsTheNearFurnituresInteractionOfTheBuildingControlsTabAndRemovalGivesTheFurnitureBack()
        {
            var core = StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            // A single chest is added, so the counts below can tell placement (0 left) from a
            // successful removal (1 again).
            core.Get<PlayerInventoryModule>().Add("chest_wood", 1);
            IslandWorldTests.WalkOntoTheRaftAndLookDown(player);
            Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            // One frame lets the opened build controls set up before the build button places the
            // chest.
            EngineLoop.Frame();
            IslandWorldTests.PlaceWithTheBuildButton(IslandWorldTests.ChestEntry());
            var near = IslandWorldTests.PlacedChest().GetComponent<FurnUnit>();
            Assert.Same(near.GetComponent<BoxInteraction>(), AbstractInteraction.CurrentSelected);

            // The building controls' removal tab.
            IslandWorldTests.TapTab("Removal");
            // Two frames pass so the selection can move from the box interaction to the removal
            // interaction after the tab changes.
            RunFrames(2);
            Assert.Same(near.GetComponent<FurnRemoveInteraction>(), AbstractInteraction.CurrentSelected);

            // With the attack button, a chest that holds items stays; emptied, it is taken back.
            var storageId = near.FurnitureId;
            // With an item stored, the chest is not empty, so the first attack must leave it in
            // place.
            core.Get<StoragesModule>().Add(storageId, "wood", 1);
            TapAttack();
            // Still 0: placing the chest used the one in the inventory, and the refused removal
            // gave nothing back.
            Assert.Equal(0, core.Get<PlayerInventoryModule>().Count("chest_wood"));

            core.Get<StoragesModule>().TakeAllFromToPlayerInventory(storageId);
            TapAttack();
            Assert.Equal(1, core.Get<PlayerInventoryModule>().Count("chest_wood"));
            Assert.False(core.Get<StoragesModule>().Contains(storageId));
            // Unity's overloaded == reports a destroyed object as null; Assert.Null would still
            // see the live C# reference.
            Assert.True(near == null);
        }

        [Fact]
        public void AnIslandsMobsTakeTheirKindsFromTheMap()
        {
            IslandWorldTests.StartOnIsland1();
            var tool = Object.FindObjectOfType<IslandMapTool>();

            // The crab, the shark, the goat that flees and the boar listed as an attacker.
            var mobs = tool.GetComponentsInChildren<IslandMob>();
            // Ordering by id makes the check independent of the order of mobs in the hierarchy.
            Assert.Equal(new[] { "boar", "crab", "goat", "shark" }, mobs.Select(m => m.GetMobID()).OrderBy(id => id));
            // Each mob must start at the HP of its own MobsDef. Single throws if a mob's id has no
            // definition or more than one.
            Assert.All(mobs, m => Assert.Equal(Definitions.GetAll<MobsDef>().Single(d => d.Id == m.GetMobID()).HP, m.GetHealth()));
            Assert.NotNull(mobs.Single(m => m.GetMobID() == "goat").GetComponent<Core.Character.AI.SafetyInput>());
            Assert.NotNull(mobs.Single(m => m.GetMobID() == "boar").GetComponent<Core.Character.AI.UnSafetyInput>());
            Assert.Equal(5, tool.GetComponentsInChildren<InteractableIslandObject>().Length);
        }

        [Fact]
        public void AMailChestsLootGoesIntoTheMailWhileTheAttackButtonIsHeldForItsInteractionTime()
        {
            IslandWorldTests.StartOnIsland1();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var box = MailBox();
            var storages = core.Get<StoragesModule>();
            // The chest's contents are totalled by item: empty slots are dropped and the rest
            // grouped by item id and summed. For example, slots wood 2, wood 3 and stone 1 give
            // wood 5 and stone 1.
            var loot = storages.GetAllElements(box.Id).Where(s => !s.IsEmpty()).GroupBy(s => s.ItemId).ToDictionary(g => g.Key, g => g.Sum(s => s.Count));
            // Assert.All passes on an empty collection, so without this guard the mail checks
            // below would prove nothing.
            Assert.NotEmpty(loot);
            WalkUpTo(box);

            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            EngineLoop.Frame();
            var ui = SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Get<LongInteractionUI>();
            Assert.True(ui.gameObject.activeSelf);
            // After one frame the long interaction is showing but nothing has reached the mail
            // yet.
            Assert.All(loot, item => Assert.Equal(0, core.Get<MailStorageModule>().GetItemCountByID(item.Key)));

            var time = Definitions.GetAll<IslandChests>().First(c => c.Id == "sunken_chest").InteractionTime;
            // Frames run while the summed deltaTime stays within the interaction time plus a 0.5 s
            // margin. For a time of 2 s at a step of 0.02 s, that is about 125 frames.
            for (var elapsed = 0f; elapsed <= time + 0.5f; elapsed += Time.deltaTime)
            {
                EngineLoop.Frame();
            }
            attack.OnPointerUp(new PointerEventData());

            Assert.False(ui.gameObject.activeSelf);
            Assert.All(loot, item => Assert.Equal(item.Value, core.Get<MailStorageModule>().GetItemCountByID(item.Key)));
            // The storage entry is gone once its loot is mailed, not just emptied.
            Assert.False(storages.Contains(box.Id));
            Assert.True(box.AlreadyInteracted);
            // The island objects module is checked as well as the component, so the interacted
            // flag is also held in module state.
            Assert.True(core.Get<IslandObjectsModule>().GetIslandObjectInfo("Island_1", 6).AlreadyInteracted);
        }

        [Fact]
        public void AnInteractionStoppedByWalkingAwayDoesNotComplete()
        {
            IslandWorldTests.StartOnIsland1();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var box = MailBox();
            // Three wood give the interaction something to mail, so an empty mail below means it
            // really did not complete.
            core.Get<StoragesModule>().Add(box.Id, "wood", 3);
            WalkUpTo(box);

            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            EngineLoop.Frame();
            Assert.True(SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Get<LongInteractionUI>().gameObject.activeSelf);
            attack.OnPointerUp(new PointerEventData());
            // Pushes the joystick backward until the box is no longer the selected interaction.
            IslandWorldTests.Push(new Vector2(0f, -80f), () => AbstractInteraction.CurrentSelected != box, 100);
            // Many frames pass after the walk, so a completion that had not been stopped would
            // have had time to land in the mail.
            RunFrames(300);

            Assert.Equal(0, core.Get<MailStorageModule>().GetItemCountByID("wood"));
            Assert.False(box.AlreadyInteracted);
        }

        [Fact]
        public void UpgradingAFoundationSpendsItsItemsAndRaisesItsLevelAndWithoutEnoughSpendsNothing()
        {
            var core = StartNewPlayerOnHomeIsland();
            var shower = Object.FindObjectOfType<BuildingShower>();
            var unit = Object.Instantiate(Resources.Load<BuildUnit>("Builds/FoundWoodNew"));
            EngineLoop.Frame();
            var inventory = core.Get<PlayerInventoryModule>();
            // Three planks are one short: after the failed upgrade all three remain and the level
            // stays 0.
            inventory.Add("plank", 3);

            unit.GetComponent<BuildInteraction>().Upgrade();
            Assert.Equal(3, inventory.Count("plank"));
            Assert.Equal(0, unit.GetLevel());

            inventory.Add("plank", 2);
            // With 5 planks the upgrade succeeds and 1 is left, so the step to level 1 costs 4
            // planks.
            unit.GetComponent<BuildInteraction>().Upgrade();

            Assert.Equal(1, inventory.Count("plank"));
            Assert.Equal(1, unit.GetLevel());
            // After the upgrade, the upgrade UI lists the next cost in localized text: stone x4.
            // The true flag finds the text even under an inactive object.
            Assert.Contains(GameLocalization.Localize("stone") + " x4", shower.UpgradeUI.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
        }
    }
}
