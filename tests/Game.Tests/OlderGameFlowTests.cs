/*
 * These tests drive the older game scene the way its menu does and check the inventory database,
 * chest transfers, building matrices, fishing, crafting, cooking, the error dialog and the save
 * slots. StartAt clears the host and the inventory database and then starts the program at a named
 * scene. StartGameScene builds on it through the menu's LevelLoader and returns the canvas, and
 * the tests find the canvas's panels by child path. The tests then work through singletons the
 * scene sets up, such as InventoryDB, InterfaceController, CraftManager and SaveController.
 * Dispose removes the slot, its inventory and the received recipes, so tests in the "Engine"
 * collection don't inherit each other's state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CnControls;
using Fishing;
using GALMEZA.Patterns;
using GameCook;
using GameItems;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The older version's game scene: its save slots, its inventory database, chests and building matrices.
    [Collection("Engine")]
    public class OlderGameFlowTests : System.IDisposable
    {
        // The slot each test played in goes, with its inventory, and so do the recipes the server sent.
        public void Dispose()
        {
            StopHost();
            SaveController.DeleteSave();
            // The craft table is cleared separately from the save slot, so recipes added by
            // ReceiveRecipes don't carry into the next test.
            InventoryDB.new_craftDB._connection.DeleteAll<CraftRecord>();
        }

        // The older version's build started at one of its scenes. Its player loop runs before the scene loads, so the current
        // version's start, which takes a first scene through its own loading scene, SceneLoader, finds none to take.
        // Its working folder is the editor's project, which has the streaming assets folder the building matrices are saved in.
        internal static void StartAt(string sceneName)
        {
            // The folder is created before the program starts, so a matrix save made during the
            // test has somewhere to be written.
            Directory.CreateDirectory("Assets/StreamingAssets");
            // Any host left by an earlier start is stopped first, so only one program runs.
            StopHost();
            // The inventory database is disposed so the scene that starts next opens the database
            // of whichever slot it loads, not the previous one.
            InventoryDB.DisposeInventoryDb();
            // A frame passes between teardown and start, so the engine finishes the stop before
            // the new program begins.
            EngineLoop.Frame();
            Host.Program.Start(sceneName);
            // One frame after starting lets the scene become active before its name is checked.
            EngineLoop.Frame();
            Assert.Equal(sceneName, SceneManager.GetActiveScene().name);
        }

        internal static void StartMenu()
        {
            StartAt("MainMenu");
        }

        // The game scene as the menu starts it, through the loading scene: a new game or the given save slot; returns its canvas.
        internal static GameObject StartGameScene(bool isNewGame, int saveId = 0)
        {
            StartMenu();
            // A new game lets the loader pick the slot. Loading a slot needs GlobalSaveId set
            // first, because the loader reads the slot from it.
            if (isNewGame)
            {
                LevelLoader.Instance.NewGame("GameScene");
            }
            else
            {
                SaveController.GlobalSaveId = saveId;
                LevelLoader.Instance.LoadLevelUnstatic("GameScene");
            }
            // The menu goes to GameScene through the loading scene, so the test waits for the
            // scene to arrive instead of taking it at once.
            RunUntilScene("GameScene");
            // One more frame lets the scene's objects finish setting up before
            // InterfaceController.Instance is read.
            EngineLoop.Frame();
            return InterfaceController.Instance.gameObject;
        }

        // The item table the game ships (Databases/_ItemDataDB) is what the item database reads.
        internal static void ShipItemTable()
        {
            // This looks up the row with FishingRod's id in the loaded table and checks its name.
            // It fails if the table is missing or holds the id more than once.
            Assert.Equal("FishingRod", InventoryDB.itemsDB.GetTable<ItemDataDB>().Single(i => i.id == (int)AllItems.FishingRod).name);
        }

        // The recipes the server sends: a wooden chest from three plants, a cooked fish from a fish.
        private static void ReceiveRecipes()
        {
            Singleton<InventoryDB>.Instance.PopulateNewCraftDBFromServer(new List<CraftRecord>
            {
                new CraftRecord { item_id = (int)AllItems.WoodenChest, res_id = (int)AllItems.Plant, res_count = 3, player_level = 1 },
                new CraftRecord { item_id = (int)AllItems.CookedFish, res_id = (int)AllItems.Fish, res_count = 1, player_level = 1 }
            });
        }

        private static T[] Slots<T>(Transform root) where T : BaseSlot
        {
            // GetComponentsInChildren leaves out inactive objects by default, so only slots that
            // are showing are counted.
            return root.GetComponentsInChildren<T>();
        }

        private static ChestSlot SlotOf(Transform root, AllItems item)
        {
            // Single requires exactly one showing slot whose first item has the id. It throws when
            // the item has no slot or when two slots hold it.
            return Slots<ChestSlot>(root).Single(s => s.items[0].id == (int)item);
        }

        [Fact]
        public void ItemsAddedToTheInventoryAreReadBackBySlotMovedToAChestAndBackAndRemoved()
        {
            var canvas = StartGameScene(true);
            // A new game has already been given a slot number above zero, which the later loads
            // reopen.
            var saveId = SaveController.GlobalSaveId;
            Assert.True(saveId > 0);
            InventoryDB.inventoryDB.AddItem((int)AllItems.Fish, 5, true);
            InventoryDB.inventoryDB.AddItem((int)AllItems.Plant, 3, true);

            // The save slot's inventory is read back from its database file.
            StartGameScene(false, saveId);
            Assert.Equal(5, InventoryDB.inventoryDB.GetRecord((int)AllItems.Fish).count);
            StartGameScene(false, saveId + 1);
            Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)AllItems.Fish).count);
            canvas = StartGameScene(false, saveId);
            // Showing the player panel fills the inventory container with slots.
            InterfaceController.Instance.SetActivePanel(InterfaceController.Instance.PlayerCanvas);
            var inventorySlots = Slots<InventorySlot>(InterfaceController.Instance.containerInventory.transform);
            // Pairs are sorted by id before comparing. The test expects the plant at id 1 with
            // count 3, then the fish at id 11 with count 5.
            Assert.Equal(new[] { (1, 3), (11, 5) }, inventorySlots.Select(s => (s.items[0].id, s.items[0].count)).OrderBy(p => p.Item1));

            // A chest is placed and opened: the chest panel lists the inventory and the empty chest.
            var chest = Object.Instantiate(Resources.Load<GameObject>("Items/WoodenChest"));
            // The chest is placed before it is used, and using it opens the chest panel in place
            // of the game canvas.
            chest.GetComponent<PlaceItem>().Place();
            chest.GetComponent<DB_Chest>().Use();
            var chestController = canvas.GetComponent<ChestController>();
            var invRoot = canvas.transform.Find("Chest/Inventory");
            var chestRoot = canvas.transform.Find("Chest/Chest");
            Assert.True(canvas.transform.Find("Chest").gameObject.activeSelf);
            Assert.False(InterfaceController.Instance.gameCanvas.activeSelf);
            // The inventory side has one slot per item held (fish and plant). The new chest has
            // none.
            Assert.Equal(2, Slots<ChestSlot>(invRoot).Length);
            Assert.Empty(Slots<ChestSlot>(chestRoot));

            // Three of the five fish go into the chest.
            var slider = canvas.transform.Find("Chest/Count").GetComponent<Slider>();
            // Using the inventory's fish slot opens the count slider, capped at the 5 fish held.
            SlotOf(invRoot, AllItems.Fish).Use();
            Assert.True(slider.gameObject.activeSelf);
            Assert.Equal(5, slider.maxValue);
            slider.value = 3;
            // Accepting moves the slider's 3 fish: the inventory drops from 5 to 2 and the chest's
            // record gains 3.
            chestController.sliderAcceptButton();
            var chestId = chest.GetComponent<DB_Chest>().chestId;
            Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.Fish).count);
            // Chest records are keyed by handlerId, which matches the placed chest's chestId.
            Assert.Equal(3, InventoryDB.inventoryDB.GetTableDataChest(DB_Chest.chestTableName).Single(r => r.handlerId == chestId).count);
            Assert.Equal("2", SlotOf(invRoot, AllItems.Fish).countText.text);
            Assert.Equal("3", SlotOf(chestRoot, AllItems.Fish).countText.text);

            // They come back out of the chest, and then the fish are eaten up.
            SlotOf(chestRoot, AllItems.Fish).Use();
            slider.value = 3;
            // Moving the 3 back gives 2 + 3 = 5 in the inventory. The chest's record stays with
            // count 0, and the panel shows no slot for it.
            chestController.sliderAcceptButton();
            Assert.Equal(5, InventoryDB.inventoryDB.GetRecord((int)AllItems.Fish).count);
            Assert.Equal(0, InventoryDB.inventoryDB.GetTableDataChest(DB_Chest.chestTableName).Single(r => r.handlerId == chestId).count);
            Assert.Empty(Slots<ChestSlot>(chestRoot));
            // After all 5 fish are removed, rebuilding the panel lists only the plant, so a
            // zero-count record gets no slot.
            InventoryDB.inventoryDB.RemoveItem((int)AllItems.Fish, 5);
            InterfaceController.Instance.SetActivePanel(InterfaceController.Instance.PlayerCanvas);
            inventorySlots = Slots<InventorySlot>(InterfaceController.Instance.containerInventory.transform);
            Assert.Equal(new[] { (int)AllItems.Plant }, inventorySlots.Select(s => s.items[0].id));
        }

        [Fact]
        public void BuildingPiecesPlacedSideBySideShareAWallAndAreLoadedBackFromTheSave()
        {
            // The matrix file lives in the project's streaming assets, as in the editor.
            Directory.CreateDirectory("Assets/StreamingAssets");
            // Deleting the matrix file means the reload can only find the matrix saved by this
            // test.
            File.Delete("Assets/StreamingAssets/matrix.xml");
            StartGameScene(true);
            var saveId = SaveController.GlobalSaveId;
            var first = Object.Instantiate(Resources.Load<GameObject>("Items/WoodenFloor")).GetComponent<PlaceItem>();
            first.Place();
            // With no neighbour, NewElement starts a new matrix with the first floor at cell zero.
            MatrixManager.instance.NewElement(null, first, 0, Vector2.zero);
            var second = Object.Instantiate(Resources.Load<GameObject>("Items/WoodenFloor")).GetComponent<PlaceItem>();
            // The second floor sits 3 units along x and joins the first floor's matrix at cell (1,
            // 0), next to it.
            second.transform.position = new Vector3(3f, 0f, 0f);
            second.Place();
            MatrixManager.instance.NewElement(first, second, first.matrixId, new Vector2(1f, 0f));
            // The touching sides go dark: side 2 of the first floor and side 3 of the second. The
            // first floor's far side 3 stays lit.
            Assert.False(first.activate[2].activeSelf);
            Assert.False(second.activate[3].activeSelf);
            Assert.True(first.activate[3].activeSelf);
            // Save writes the matrix to the streaming assets file, and the reload reads it from
            // there.
            SaveController.instance.Save();

            StartGameScene(false, saveId);
            // The reload rebuilds a single matrix. Its row 0 holds both floors in the order they
            // were added, each with the first floor's matrix id.
            var matrix = MatrixManager.instance.matrixList.Single().placeItemMatrix;
            Assert.Equal(new[] { Vector3.zero, new Vector3(3f, 0f, 0f) }, matrix[0].Select(p => p.transform.position));
            Assert.All(matrix[0], p => Assert.Equal(first.matrixId, p.matrixId));
            Assert.False(matrix[0][0].activate[2].activeSelf);
            Assert.False(matrix[0][1].activate[3].activeSelf);
            // The shared wall is still hidden after loading, and the second floor's outer side 2
            // is lit.
            Assert.True(matrix[0][1].activate[2].activeSelf);
        }

        [Fact]
        public void AnEquippedRodCastsAndCatchesAFishWhenThePlayerStrikesAtTheBiteAndSwipesItIn()
        {
            var canvas = StartGameScene(true);
            var player = PlayerAttack.instance.gameObject;
            // Equipping takes the rod out of the inventory, which leaves a count of 0, and puts it
            // in the equip slot. The weapon type switches to the rod.
            InventoryDB.inventoryDB.AddItem((int)AllItems.FishingRod, 1, true);
            GameEvents.EventManager.Instance.OnEquip((int)AllItems.FishingRod);
            Assert.Equal(WeaponType.FishingRod, PlayerAttack.instance.weaponType);
            Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)AllItems.FishingRod).count);
            Assert.Equal((int)AllItems.FishingRod, canvas.transform.Find("Player/Equip/Weapon").GetComponent<EquipSlot>().items[0].id);
            Assert.True(canvas.transform.Find("Game/Attack/Icon").gameObject.activeSelf);
            // An attack with the rod casts along the player's forward ray.
            PlayerAttack.instance.Attack(new Ray(player.transform.position, player.transform.forward));
            var pull = canvas.transform.Find("Fishing/Pull").gameObject;
            var swipe = canvas.transform.Find("Fishing/Swipe").gameObject;
            // The bite comes after a delay, so the loop runs frames until the Pull button shows,
            // with a limit of 1000.
            for (int frame = 0; frame < 1000 && !pull.activeSelf; frame++)
            {
                EngineLoop.Frame();
            }
            Assert.True(pull.activeSelf);
            // The rod equipped again while the fish bites.
            GameEvents.EventManager.Instance.OnEquip((int)AllItems.FishingRod);

            // Pulling at the bite brings up the swipe pad on the next frame.
            Singleton<FishingSystem>.Instance.Pull();
            EngineLoop.Frame();
            Assert.True(swipe.activeSelf);
            var touchpad = swipe.GetComponent<Touchpad>();
            // Each frame drags 20 units downward until the swipe pad hides, with a limit of 500
            // frames.
            for (int frame = 0; frame < 500 && swipe.activeSelf; frame++)
            {
                touchpad.OnDrag(new PointerEventData { delta = new Vector2(0f, -20f) });
                EngineLoop.Frame();
            }

            Assert.False(swipe.activeSelf);
            var caught = InventoryDB.inventoryDB.GetRecord((int)AllItems.Fish).count;
            // One catch yields between 1 and 5 fish, and the single item log entry shows that same
            // count.
            Assert.InRange(caught, 1, 5);
            var log = canvas.transform.Find("ItemsLog").GetComponentsInChildren<LoggingSlot>().Single();
            Assert.Equal(caught.ToString(), log.countText.text);

            // The next cast gets a bite of its own.
            RunFrames(100);
            PlayerAttack.instance.Attack(new Ray(player.transform.position, player.transform.forward));
            for (int frame = 0; frame < 1000 && !pull.activeSelf; frame++)
            {
                EngineLoop.Frame();
            }
            Assert.True(pull.activeSelf);
        }

        [Fact]
        public void ACraftTakesItsIngredientsTimesTheMultiplierAndGivesItsProductsAndWithoutThemTheDialogSays()
        {
            var canvas = StartGameScene(true);
            ReceiveRecipes();
            InventoryDB.inventoryDB.AddItem((int)AllItems.Plant, 7, true);
            // The second player tab is the crafting tab. CreatSlots(0) fills it with one slot per
            // received recipe.
            InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[1]);
            CraftManager.instance.CreatSlots(0);
            var craftSlots = Slots<CraftSlot>(canvas.transform.Find("Player/Craft/Items"));
            Assert.Equal(new[] { 12, 31 }, craftSlots.Select(s => s.items[0].id).OrderBy(id => id));

            craftSlots.Single(s => s.items[0].id == (int)AllItems.WoodenChest).SetActive();
            // Raising the multiplier by 1 doubles the chest recipe, so the ingredient shows 3 × 2
            // = 6 plants.
            CraftManager.instance.AddMultiplier(1);
            var recipe = Slots<CraftSlot>(canvas.transform.Find("Player/Craft/Recipe")).Single();
            Assert.Equal((1, "6"), (recipe.items[0].id, recipe.countText.text));
            // Plants are taken at once, 7 − 6 = 1. The 2 chests arrive after a delay: none by 90
            // frames, both by 110.
            CraftManager.instance.CraftItem();
            Assert.Equal(1, InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count);
            RunFrames(90);
            Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)AllItems.WoodenChest).count);
            RunFrames(20);
            Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.WoodenChest).count);

            // A second craft needs 6 plants but only 1 is left. The count stays 1 and the error
            // dialog opens instead.
            CraftManager.instance.CraftItem();
            Assert.Equal(1, InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count);
            Assert.True(canvas.transform.Find("ErrorDialog/Panel").gameObject.activeSelf);
            Assert.Contains("Not enough resources", canvas.transform.Find("ErrorDialog/Panel/Text").GetComponent<Text>().text);
        }

        [Fact]
        public void AFishIsCookedAtAPlacedPotThePlayerStandsBy()
        {
            var canvas = StartGameScene(true);
            ReceiveRecipes();
            InventoryDB.inventoryDB.AddItem((int)AllItems.Fish, 2, true);
            var pot = Object.Instantiate(Resources.Load<GameObject>("Items/CookingPot"));
            pot.GetComponent<PlaceItem>().Place();
            // A few frames let the placed pot register as the nearest pot before cooking starts.
            RunFrames(3);
            Assert.Same(pot.GetComponent<CookingPot>(), CraftManager.nearestPot);

            var dish = Object.Instantiate(Resources.Load<GameObject>("Items/CookedFish")).GetComponent<DB_Core>();
            // SetInfo shows the cooked fish's ingredient count, which is the 2 fish held.
            CookingSystem.instance.SetInfo(dish);
            Assert.Equal("2", canvas.transform.Find("Cooking/Fire").GetComponent<Text>().text);
            // One cook takes 1 of the 2 fish and gives 1 cooked fish.
            CookingSystem.instance.CookButton();
            Assert.Equal(1, InventoryDB.inventoryDB.GetRecord((int)AllItems.Fish).count);
            Assert.Equal(1, InventoryDB.inventoryDB.GetRecord((int)AllItems.CookedFish).count);
        }

        [Fact]
        public void TheErrorDialogShowsItsMessageRunsItsActionAndItsStoreButtonTurnsTheOpenShopToItsCoins()
        {
            var canvas = StartGameScene(true);
            var panel = canvas.transform.Find("ErrorDialog/Panel");
            var text = panel.Find("Text").GetComponent<Text>();
            var actions = 0;
            // A custom message with an action hides the store button.
            ErrorDialog.Instance.SetError("Are you sure, you want to delete this save?", () => actions++);
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal("Are you sure, you want to delete this save?", text.text);
            Assert.False(panel.Find("Store").gameObject.activeSelf);
            // The Action button runs the callback once, and Close hides the panel.
            TapChild(panel, "Action");
            Assert.Equal(1, actions);
            TapChild(panel, "Close");
            Assert.False(panel.gameObject.activeSelf);

            // The shop is open on the player's screen at its default tab, the resources.
            InterfaceController.Instance.SetActiveTab(InterfaceController.Instance.PlayerTabs[3]);
            EngineLoop.Frame();
            var shop = canvas.transform.Find("Player/Shop");
            Assert.True(shop.Find("Resources").gameObject.activeInHierarchy);
            Assert.False(shop.Find("Coins").gameObject.activeSelf);
            Assert.True(shop.Find("ResourcesToggle").GetComponent<Toggle>().isOn);

            // The not-enough-money error shows its own text and the store button.
            ErrorDialog.Instance.SetError(ErrorDialog.ErrorType.NotEnoughtMoney);
            Assert.Equal("Not enough money!", text.text);
            Assert.True(panel.Find("Store").gameObject.activeSelf);
            // Visiting the store closes the dialog, shows the player canvas and switches the shop
            // to Coins, where FreeCoins shows.
            ErrorDialog.Instance.Btn_visitStore();
            Assert.False(panel.gameObject.activeSelf);
            Assert.True(InterfaceController.Instance.PlayerCanvas.activeSelf);
            Assert.False(shop.Find("Resources").gameObject.activeSelf);
            Assert.True(shop.Find("Coins").gameObject.activeSelf);
            Assert.True(shop.Find("CoinsToggle").GetComponent<Toggle>().isOn);
            Assert.True(shop.Find("Coins/FreeCoins").gameObject.activeInHierarchy);
        }

        private static LoadSlot MenuSlot()
        {
            // Single throws unless exactly one root object of the menu scene carries a LoadSlot.
            return SceneManager.GetActiveScene().GetRootGameObjects().Select(r => r.GetComponent<LoadSlot>()).Single(s => s != null);
        }

        [Fact]
        public void ANewGameTakesTheFirstFreeSlotWhichShowsInTheMenuWithItsTimeLoadsThroughTheLoadingSceneAndIsDeleted()
        {
            // An empty slot does not show in the menu.
            SaveController.DeleteSave(1);
            StartMenu();
            Assert.False(MenuSlot().gameObject.activeSelf);

            StartGameScene(true);
            Assert.Equal(1, SaveController.GlobalSaveId);
            // A new game takes slot 1 but doesn't write it. The slot exists only after Save.
            Assert.False(SaveController.IsSaveExist(1));
            Assert.Equal(1, PlayerStats.CurrentLevel);
            ReceiveRecipes();
            InventoryDB.inventoryDB.AddItem((int)AllItems.Plant, 2, true);
            PlayerStats.CurrentLevel = 3;
            SaveController.instance.Save();
            Assert.True(SaveController.IsSaveExist(1));

            // The next new game takes the next slot, and starts anew.
            StartGameScene(true);
            // Slot 1 is now taken, so the next new game takes slot 2 and starts back at level 1.
            Assert.Equal(2, SaveController.GlobalSaveId);
            Assert.Equal(1, PlayerStats.CurrentLevel);
            // DeleteSave with no argument deletes the current slot, 2, and slot 1 stays in the
            // menu.
            SaveController.DeleteSave();

            // The menu shows the saved slot with its time; it loads through the loading scene, which goes.
            StartMenu();
            var slot = MenuSlot();
            Assert.True(slot.gameObject.activeSelf);
            // The slot's Date label shows the SaveTime value stored for slot 1.
            Assert.Equal(SaveController.GetKey<string>("SaveTime", 1), slot.transform.Find("Date").GetComponent<Text>().text);
            slot.Loading();
            RunUntilScene("GameScene");
            // Loading from the menu passes through the loading scene, which is unloaded once
            // GameScene arrives.
            Assert.False(SceneManager.GetSceneByName("loadingScene").isLoaded);
            Assert.Equal(1, SaveController.GlobalSaveId);
            Assert.Equal(3, PlayerStats.CurrentLevel);
            Assert.Equal(2, InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count);

            // The slot is deleted with its inventory.
            SaveController.DeleteSave();
            Assert.False(SaveController.IsSaveExist(1));
            StartGameScene(false, 1);
            Assert.Equal(0, InventoryDB.inventoryDB.GetRecord((int)AllItems.Plant).count);
        }
    }
}
