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
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class BuildingTests
    {
        // The furniture prefab as the game keeps it: a root tagged Furniture, the (disabled) FurnUnit on a child.
        private static GameObject FurniturePrefab(string id)
        {
            var prefab = Resources.Load<GameObject>("Furnitures/" + id);
            if (prefab.GetComponentInChildren<FurnUnit>(true) == null)
            {
                var unit = Resources.Load<FurnUnit>("Furnitures/" + id);
                unit.enabled = false;
                unit.transform.SetParent(prefab.transform, false);
                prefab.tag = "Furniture";
            }

            return prefab;
        }

        // The island's map objects, their prefabs carrying the island object (and for chests the box) components, or the mob's.
        private static IslandMapTool SpawnIsland(string sceneName)
        {
            SceneNames.CurrentScene = sceneName;
            foreach (var config in InslandsMapping.GetMap(sceneName).Objects.Values)
            {
                var spawnable = Definitions.GetIIslandSpawnable(config.ConfigID);
                var prefab = (GameObject)Resources.Load(spawnable.GetPrefabName());
                if (spawnable is MobsDef)
                {
                    if (prefab.GetComponent<IslandMob>() == null)
                    {
                        prefab.AddComponent<IslandMob>();
                    }
                }
                else if (prefab.GetComponent<InteractableIslandObject>() == null)
                {
                    prefab.AddComponent<InteractableIslandObject>();
                    if (spawnable is IslandChests)
                    {
                        prefab.AddComponent<BoxInteraction>();
                    }
                }
            }

            var tool = Placeholders.Create<IslandMapTool>();
            EngineLoop.Frame();
            return tool;
        }

        // The island's chest that drops its loot into the mail.
        private static BoxInteraction MailBox(IslandMapTool tool)
        {
            return tool.GetComponentsInChildren<BoxInteraction>().Single(b => b.FurnitureType == FurnitureType.mailStorageBox);
        }

        [Fact]
        public void APlacedFurnitureUnitIsSavedThroughFurnSaverAndReadBackAfterARestart()
        {
            var core = StartFreshWithScreens();
            var placed = Object.Instantiate(FurniturePrefab("chest_wood"));
            placed.transform.position = new Vector3(1f, 0f, 2f);
            placed.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            var unit = placed.GetComponentInChildren<FurnUnit>(true);
            unit.SetID("chest_wood");
            unit.Build(Definitions.Get<FurnituresItems>("chest_wood"));
            Assert.True(core.Get<StoragesModule>().Contains(unit.FurnitureId));

            var furniture = core.Get<FurnitureModule>();
            Assert.Empty(furniture.GetContainers());

            var saver = Placeholders.Create<FurnSaver>();
            EngineLoop.Frame();
            saver.Save();
            var saved = Assert.Single(furniture.GetContainers());
            Assert.Equal((byte)FurnIDEnum.chest_wood, saved.ID);
            Assert.Equal(unit.FurnitureId, saved.IntID);
            Assert.Equal(new Vector3(1f, 0f, 2f), saved.LocalPosition.ToVector3());
            Assert.Equal(1, furniture.GetContainersCount(saved.ID));
            Assert.Equal(0, furniture.GetContainersCount((byte)(saved.ID + 1)));
            var storageId = unit.FurnitureId;
            UnitySharedLogic.Instance.Save();

            Start();
            Placeholders.Create<SimpleUI.SimpleUI>();
            FurniturePrefab("chest_wood");
            Placeholders.Create<FurnSaver>();
            EngineLoop.Frame();

            var loaded = Assert.Single(GameObject.FindGameObjectsWithTag("Furniture"));
            Assert.Equal(new Vector3(1f, 0f, 2f), loaded.transform.position);
            Assert.Equal(90f, loaded.transform.eulerAngles.y, 3);
            var loadedUnit = loaded.GetComponentInChildren<FurnUnit>(true);
            Assert.Equal(storageId, loadedUnit.FurnitureId);
            Assert.Equal("chest_wood", loadedUnit.GetID());
            var box = loadedUnit.GetComponent<BoxInteraction>();
            Assert.Equal(FurnitureType.box, box.FurnitureType);
            Assert.Equal(storageId, box.Id);
        }

        [Fact]
        public void ABrokenFabriqueShowsItsBrokenMeshAndCannotBeRemovedUntilItsTradeRepairsIt()
        {
            var core = StartFreshWithScreens();
            var fabriqueId = core.Get<FabriquesModule>().RegisterNew("workbench", FabriqueState.Broken);
            var prefab = FurniturePrefab("workbench");
            var prefabUnit = prefab.GetComponentInChildren<FurnUnit>(true);
            var switcher = prefabUnit.gameObject.AddComponent<FabriqueStateSwitcher>();
            switcher.NormalMesh = new Mesh { name = "normal" };
            switcher.BrokenMesh = new Mesh { name = "broken" };
            prefabUnit.gameObject.AddComponent<MeshFilter>();
            prefabUnit.gameObject.AddComponent<FurnRemoveInteraction>();

            var unit = Object.Instantiate(prefab).GetComponentInChildren<FurnUnit>(true);
            unit.SetupFromSave(fabriqueId, "workbench");

            Assert.Equal("broken", unit.GetComponent<MeshFilter>().mesh.name);
            Assert.False(unit.GetComponent<FurnRemoveInteraction>().enabled);
            Assert.Equal(FurnitureType.factory, unit.GetComponent<BoxInteraction>().FurnitureType);

            var broken = core.Get<BrokenFabriquesModule>();
            var tradeId = broken.GetTradeIdByFabrique(fabriqueId);
            Assert.NotEqual(-1, tradeId);
            broken.RepairByTrade(tradeId);

            Assert.Equal(FabriqueState.Normal, core.Get<FabriquesModule>().GetConcreteFabriqueinfo(fabriqueId).StateOfFabrique);
            Assert.Equal("normal", unit.GetComponent<MeshFilter>().mesh.name);
            Assert.True(unit.GetComponent<FurnRemoveInteraction>().enabled);
        }

        [Fact]
        public void TheDetectorSelectsTheNearFurnituresInteractionOfItsModeAndRemovalGivesTheFurnitureBack()
        {
            var core = StartFreshWithScreens();
            var prefab = FurniturePrefab("chest_wood");
            prefab.GetComponentInChildren<FurnUnit>(true).gameObject.AddComponent<FurnRemoveInteraction>();
            var near = Object.Instantiate(prefab).GetComponentInChildren<FurnUnit>(true);
            near.transform.position = new Vector3(1f, 0f, 0f);
            near.SetID("chest_wood");
            near.Build(Definitions.Get<FurnituresItems>("chest_wood"));
            var far = Object.Instantiate(prefab).GetComponentInChildren<FurnUnit>(true);
            far.transform.position = new Vector3(20f, 0f, 0f);
            var detector = new GameObject("Player").AddComponent<InteractionDetector>();
            IInteractiveObject caught = null;
            detector.OnInterectionCatch.AddListener(o => caught = o);

            EngineLoop.Frame();
            Assert.Same(near.GetComponent<BoxInteraction>(), caught);
            detector.SetInteractionType(InteractionType.Destroy);
            EngineLoop.Frame();

            Assert.Same(near.GetComponent<FurnRemoveInteraction>(), caught);
            Assert.Same(caught, AbstractInteraction.CurrentSelected);
            var storageId = near.FurnitureId;
            core.Get<StoragesModule>().Add(storageId, "wood", 1);
            AbstractInteraction.CurrentSelected.Run(detector.gameObject);
            Assert.Equal(0, core.Get<PlayerInventoryModule>().Count("chest_wood"));

            core.Get<StoragesModule>().TakeAllFromToPlayerInventory(storageId);
            AbstractInteraction.CurrentSelected.Run(detector.gameObject);
            EngineLoop.Frame();
            Assert.Equal(1, core.Get<PlayerInventoryModule>().Count("chest_wood"));
            Assert.False(core.Get<StoragesModule>().Contains(storageId));
            Assert.True(near == null);
        }

        [Fact]
        public void AnIslandsObjectsAreSpawnedFromItsMapAndRegisteredOnce()
        {
            var core = StartFreshWithScreens();
            var tool = SpawnIsland("HomeLocation");
            var map = InslandsMapping.GetMap("HomeLocation");
            var module = core.Get<IslandObjectsModule>();

            var objects = tool.GetComponentsInChildren<InteractableIslandObject>();
            Assert.Equal(map.Objects.Count, objects.Length);
            foreach (var config in map.Objects.Values)
            {
                var info = module.GetIslandObjectInfo("HomeLocation", config.ObjectID);
                Assert.Equal(config.ComputeHash(), info.ConfigHash);
                var spawned = objects.Single(o => o.transform.position == config.SpawnPosition.ToVector3());
                Assert.Equal(config.ConfigID + "_parent", spawned.transform.parent.name);
            }

            var palm = objects.Single(o => o.GetComponent<BoxInteraction>() == null);
            Assert.Equal(2, palm.GetDurabilityCost());
            var chest = objects.Single(o => o.transform.position == map.Objects[1].SpawnPosition.ToVector3());
            Assert.True(chest.CanDropBePickuped());
            var chestInfo = module.GetIslandObjectInfo("HomeLocation", 1);
            Assert.Equal(chestInfo.StorageId, chest.GetComponent<BoxInteraction>().Id);
            Assert.True(core.Get<StoragesModule>().Contains(chestInfo.StorageId));
            Assert.True(foamCamera.NeedUpdate);

            tool.SpawnIslandObject(map.Objects[1], null);
            Assert.Same(chestInfo, module.GetIslandObjectInfo("HomeLocation", 1));
            Assert.All(tool.GetComponentsInChildren<BoxInteraction>().Where(b => b.transform.position == chest.transform.position),
                b => Assert.Equal(chestInfo.StorageId, b.Id));
        }

        [Fact]
        public void AnIslandsMobTakesItsKindFromTheMap()
        {
            StartFreshWithScreens();
            var tool = SpawnIsland("Island_1");

            var crab = tool.GetComponentsInChildren<IslandMob>().Single();
            Assert.Equal("crab", crab.GetMobID());
            Assert.Equal(Definitions.GetAll<MobsDef>().Single(m => m.Id == "crab").HP, crab.GetHealth());
            Assert.Equal(5, tool.GetComponentsInChildren<InteractableIslandObject>().Length);
        }

        [Fact]
        public void AMailChestsLootGoesIntoTheMailAfterItsInteractionTime()
        {
            var core = StartFreshWithScreens();
            var tool = SpawnIsland("Island_1");
            var box = MailBox(tool);
            var storages = core.Get<StoragesModule>();
            var loot = storages.GetAllElements(box.Id).Where(s => !s.IsEmpty()).GroupBy(s => s.ItemId).ToDictionary(g => g.Key, g => g.Sum(s => s.Count));
            Assert.NotEmpty(loot);

            box.Run(null);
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
            var core = StartFreshWithScreens();
            var box = MailBox(SpawnIsland("Island_1"));
            core.Get<StoragesModule>().Add(box.Id, "wood", 3);

            box.Run(null);
            box.SetSelected(false);
            RunFrames(300);

            Assert.Equal(0, core.Get<MailStorageModule>().GetItemCountByID("wood"));
            Assert.False(box.AlreadyInteracted);
        }

        [Fact]
        public void BuildingAPrebuildSpendsItsItemsAndRaisesItsLevel()
        {
            var core = StartFreshWithScreens();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            var shower = Placeholders.Create<BuildingShower>();

            var prefab = Resources.Load<BuildUnit>("Builds/Found");
            var levels = new BuildLevel[2];
            for (var i = 0; i < levels.Length; i++)
            {
                levels[i] = new BuildLevel();
                var body = Resources.Load<GameObject>("Builds/Found_body_" + i);
                var preBody = Resources.Load<MeshRenderer>("Builds/Found_prebody_" + i).gameObject;
                SetField(levels[i], "_buildBody", body);
                SetField(levels[i], "_preBuildBody", preBody);
            }
            SetField(prefab, "_levels", levels);
            var prefabInteraction = prefab.gameObject.AddComponent<BuildInteraction>();
            SetField(prefabInteraction, "_buildType", BuildType.Found);

            var unit = Object.Instantiate(prefab);
            EngineLoop.Frame();
            var inventory = core.Get<PlayerInventoryModule>();
            inventory.Add("plank", 5);

            unit.GetComponent<BuildInteraction>().Upgrade();

            Assert.Equal(1, inventory.Count("plank"));
            Assert.Equal(1, unit.GetLevel());
            Assert.Contains("stone x4", shower.UpgradeUI.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
        }

        [Fact]
        public void AnUpgradeWithoutEnoughItemsSpendsNothing()
        {
            var core = StartFreshWithScreens();
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            Placeholders.Create<BuildingShower>();
            var prefab = Resources.Load<BuildUnit>("Builds/Found");
            var interaction = prefab.gameObject.AddComponent<BuildInteraction>();
            SetField(interaction, "_buildType", BuildType.Found);
            var unit = Object.Instantiate(prefab);
            var inventory = core.Get<PlayerInventoryModule>();
            inventory.Add("plank", 3);

            unit.GetComponent<BuildInteraction>().Upgrade();

            Assert.Equal(3, inventory.Count("plank"));
            Assert.Equal(0, unit.GetLevel());
        }
    }
}
