using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using Core.Building;
using Core.Environments;
using Core.Interactions;
using Core.Interactions.Concrete;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SimpleUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // Furniture, builds and island objects in a new player's game as the host starts it.
    [Collection("Engine")]
    public class BuildingTests : System.IDisposable
    {
        public void Dispose()
        {
            StopHost();
        }

        // The island's chest that drops its loot into the mail.
        private static BoxInteraction MailBox()
        {
            return Object.FindObjectOfType<IslandMapTool>().GetComponentsInChildren<BoxInteraction>()
                .Single(b => b.FurnitureType == FurnitureType.mailStorageBox);
        }

        [Fact]
        public void ABrokenFabriqueShowsItsBrokenMeshAndCannotBeRemovedUntilItsTradeRepairsIt()
        {
            var core = StartNewPlayerOnHomeIsland();
            var fabriqueId = core.Get<FabriquesModule>().RegisterNew("workbench", FabriqueState.Broken);
            var unit = Object.Instantiate(Resources.Load<GameObject>("Furnitures/workbench")).GetComponent<FurnUnit>();
            unit.SetupFromSave(fabriqueId, "workbench");

            Assert.Equal("workbench_broken", unit.GetComponent<MeshFilter>().mesh.name);
            Assert.False(unit.GetComponent<FurnRemoveInteraction>().enabled);
            Assert.Equal(FurnitureType.factory, unit.GetComponent<BoxInteraction>().FurnitureType);

            var broken = core.Get<BrokenFabriquesModule>();
            var tradeId = broken.GetTradeIdByFabrique(fabriqueId);
            Assert.NotEqual(-1, tradeId);
            broken.RepairByTrade(tradeId);

            Assert.Equal(FabriqueState.Normal, core.Get<FabriquesModule>().GetConcreteFabriqueinfo(fabriqueId).StateOfFabrique);
            Assert.Equal("workbench_normal", unit.GetComponent<MeshFilter>().mesh.name);
            Assert.True(unit.GetComponent<FurnRemoveInteraction>().enabled);
        }

        [Fact]
        public void ThePlayerSelectsTheNearFurnituresInteractionOfTheBuildingModeAndRemovalGivesTheFurnitureBack()
        {
            var core = StartNewPlayerOnHomeIsland();
            var player = GameObject.FindWithTag("Player");
            var near = Object.Instantiate(Resources.Load<GameObject>("Furnitures/chest_wood")).GetComponent<FurnUnit>();
            near.transform.position = player.transform.position + new Vector3(0.5f, 0f, 0f);
            near.SetID("chest_wood");
            near.Build(Definitions.Get<FurnituresItems>("chest_wood"));
            EngineLoop.Frame();
            Assert.Same(near.GetComponent<BoxInteraction>(), AbstractInteraction.CurrentSelected);

            // The building controls opened on their removal tab.
            var shower = Object.FindObjectOfType<BuildingShower>();
            Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            shower.transform.Find("Builds").gameObject.SetActive(false);
            shower.transform.Find("Furnitures").gameObject.SetActive(false);
            shower.transform.Find("Removal").gameObject.SetActive(true);
            EngineLoop.Frame();
            EngineLoop.Frame();
            Assert.Same(near.GetComponent<FurnRemoveInteraction>(), AbstractInteraction.CurrentSelected);

            // A chest that holds items stays; emptied, it is taken back.
            var storageId = near.FurnitureId;
            core.Get<StoragesModule>().Add(storageId, "wood", 1);
            AbstractInteraction.CurrentSelected.Run(player);
            Assert.Equal(0, core.Get<PlayerInventoryModule>().Count("chest_wood"));

            core.Get<StoragesModule>().TakeAllFromToPlayerInventory(storageId);
            AbstractInteraction.CurrentSelected.Run(player);
            EngineLoop.Frame();
            Assert.Equal(1, core.Get<PlayerInventoryModule>().Count("chest_wood"));
            Assert.False(core.Get<StoragesModule>().Contains(storageId));
            Assert.True(near == null);
        }

        [Fact]
        public void AnIslandsMobTakesItsKindFromTheMap()
        {
            IslandWorldTests.StartOnIsland1();
            var tool = Object.FindObjectOfType<IslandMapTool>();

            var crab = tool.GetComponentsInChildren<IslandMob>().Single();
            Assert.Equal("crab", crab.GetMobID());
            Assert.Equal(Definitions.GetAll<MobsDef>().Single(m => m.Id == "crab").HP, crab.GetHealth());
            Assert.Equal(5, tool.GetComponentsInChildren<InteractableIslandObject>().Length);
        }

        [Fact]
        public void AMailChestsLootGoesIntoTheMailAfterItsInteractionTime()
        {
            IslandWorldTests.StartOnIsland1();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var box = MailBox();
            var storages = core.Get<StoragesModule>();
            var loot = storages.GetAllElements(box.Id).Where(s => !s.IsEmpty()).GroupBy(s => s.ItemId).ToDictionary(g => g.Key, g => g.Sum(s => s.Count));
            Assert.NotEmpty(loot);

            box.Run(GameObject.FindWithTag("Player"));
            var ui = SingletonMonoBehaviour<SimpleUI.SimpleUI>.Instance.Get<LongInteractionUI>();
            Assert.True(ui.gameObject.activeSelf);
            EngineLoop.Frame();
            Assert.All(loot, item => Assert.Equal(0, core.Get<MailStorageModule>().GetItemCountByID(item.Key)));

            var time = Definitions.GetAll<IslandChests>().First(c => c.Id == "sunken_chest").InteractionTime;
            for (var elapsed = 0f; elapsed <= time + 0.5f; elapsed += Time.deltaTime)
            {
                EngineLoop.Frame();
            }

            Assert.False(ui.gameObject.activeSelf);
            Assert.All(loot, item => Assert.Equal(item.Value, core.Get<MailStorageModule>().GetItemCountByID(item.Key)));
            Assert.False(storages.Contains(box.Id));
            Assert.True(box.AlreadyInteracted);
            Assert.True(core.Get<IslandObjectsModule>().GetIslandObjectInfo("Island_1", 6).AlreadyInteracted);
        }

        [Fact]
        public void AnInteractionStoppedByLosingTheSelectionDoesNotComplete()
        {
            IslandWorldTests.StartOnIsland1();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var box = MailBox();
            core.Get<StoragesModule>().Add(box.Id, "wood", 3);

            box.Run(GameObject.FindWithTag("Player"));
            box.SetSelected(false);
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
            inventory.Add("plank", 3);

            unit.GetComponent<BuildInteraction>().Upgrade();
            Assert.Equal(3, inventory.Count("plank"));
            Assert.Equal(0, unit.GetLevel());

            inventory.Add("plank", 2);
            unit.GetComponent<BuildInteraction>().Upgrade();

            Assert.Equal(1, inventory.Count("plank"));
            Assert.Equal(1, unit.GetLevel());
            Assert.Contains("stone x4", shower.UpgradeUI.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
        }
    }
}
