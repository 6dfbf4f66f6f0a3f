using System;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using Core;
using Core.Building;
using Core.Character;
using Core.Character.AI;
using Core.Character.FirstPersonHands;
using Core.Character.InputSpace;
using Core.Environments;
using Core.Interactions;
using Core.Interactions.Concrete;
using Core.Stats;
using CustomInput;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.Craft;
using SimpleUI.Inventory;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The island world as a new player meets it: the game started as the host starts it, driven through its controls.
    [Collection("Engine")]
    public class IslandWorldTests : IDisposable
    {
        /// <summary>
        /// IsLockMove is static and outlives the host, so it is reset here to keep a locked move
        /// out of the next test.
        /// </summary>
        public void Dispose()
        {
            StopHost();
            FirstPersonControl.IsLockMove = false;
        }

        /// <summary>
        /// done is checked before each frame, so a condition already true runs no frame. It is
        /// checked once more in the assert, and any side effect in it runs again.
        /// </summary>
        internal static void RunUntil(Func<bool> done, int frames)
        {
            for (int frame = 0; frame < frames && !done(); frame++)
            {
                EngineLoop.Frame();
            }
            Assert.True(done());
        }

        // A new player's game as the host starts it, run until the player stands on the first island.
        private static GameObject StartOnHomeLocation()
        {
            StartNewPlayerOnHomeIsland();
            // One frame lets the player object start before it is looked up by tag.
            EngineLoop.Frame();
            return GameObject.FindWithTag("Player");
        }

        // A new player's game as the host starts it, taken on to Island_1.
        internal static void StartOnIsland1()
        {
            StartNewPlayerOnHomeIsland();
            SceneLoader.Load("Island_1");
            RunUntilScene("Island_1");
            // One frame after the scene is reached lets its objects start.
            EngineLoop.Frame();
        }

        private static HUDView Hud()
        {
            return SimpleUI.SimpleUI.Instance.Get<HUDView>();
        }

        // A finger on the joystick's stick, pushed by that offset and held until done or for that many frames.
        internal static void Push(Vector2 offset, Func<bool> done, int frames)
        {
            // The finger goes down on the stick's own position, so the offset is measured from it.
            // A zero offset holds the finger still.
            var joystick = Hud().Joystick.GetComponent<CustomJoyStick>();
            var stick = joystick.transform.Find("Stick").position;
            joystick.OnPointerDown(new PointerEventData { position = new Vector2(stick.x, stick.y) });
            // done is checked before each frame's drag. With `() => false` the push lasts exactly
            // `frames` frames.
            for (int i = 0; i < frames && !done(); i++)
            {
                joystick.OnDrag(new PointerEventData { position = new Vector2(stick.x + offset.x, stick.y + offset.y) });
                EngineLoop.Frame();
            }
            // The finger is lifted even when done turned true, so the next push starts fresh.
            joystick.OnPointerUp(new PointerEventData());
        }

        // Swipes across the touch pad by that much a frame until done.
        internal static void Swipe(Vector2 delta, Func<bool> done)
        {
            var touchpad = Hud().Touchpad.GetComponent<CustomTouchPad>();
            touchpad.OnPointerDown(new PointerEventData());
            // The drag is made inside the checked condition, so each check moves the view by
            // delta, the final check in RunUntil included. The cap is 400 frames.
            RunUntil(() =>
            {
                touchpad.OnDrag(new PointerEventData { delta = delta });
                return done();
            }, 400);
            touchpad.OnPointerUp(new PointerEventData());
        }

        // The player turns round, walks along to the mob and up to it, and looks down at it.
        internal static void WalkUpTo(GameObject player, Component mob)
        {
            Swipe(new Vector2(40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 180f)) < 5f);
            var at = mob.transform.position;
            // The thresholds are the same as in the boar test: within 1.2 units along z, and a
            // pitch of at least 35 degrees.
            Push(new Vector2(80f, 0f), () => player.transform.position.x <= at.x, 150);
            Push(new Vector2(0f, 80f), () => player.transform.position.z - at.z <= 1.2f, 150);
            var head = player.GetComponent<FirstPersonControl>().CameraParent;
            Swipe(new Vector2(0f, -40f), () => head.eulerAngles.x >= 35f);
        }

        [Fact]
        public void TheIslandsObjectsSpawnFromItsMapAndAreRegisteredOnce()
        {
            StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var module = core.Get<IslandObjectsModule>();
            var map = InslandsMapping.GetMap(SceneNames.HomeScene);

            var tool = UnityEngine.Object.FindObjectOfType<IslandMapTool>();
            var objects = tool.GetComponentsInChildren<InteractableIslandObject>();
            // Exactly one object spawns for each entry of the home scene's map.
            Assert.Equal(map.Objects.Count, objects.Length);
            foreach (var config in map.Objects.Values)
            {
                Assert.Equal(config.ComputeHash(), module.GetIslandObjectInfo(SceneNames.HomeScene, config.ObjectID).ConfigHash);
                // Each object is found by its spawn position and hangs under a parent named after
                // its config. ConfigID "c" gives "c_parent".
                var spawned = objects.Single(o => o.transform.position == config.SpawnPosition.ToVector3());
                Assert.Equal(config.ConfigID + "_parent", spawned.transform.parent.name);
            }
            var palm = objects.Single(o => o.name.StartsWith("PalmTree"));
            Assert.NotNull(palm.GetComponent<ChopInteraction>());
            Assert.Equal(2, palm.GetDurabilityCost());
            var chest = objects.Single(o => o.name.StartsWith("PirateChest"));
            Assert.Equal(new Vector3(1, 0, 2), chest.transform.position);
            Assert.True(chest.CanDropBePickuped());
            // Map entry 1 is the pirate chest. Its record holds the storage id its box uses.
            var chestInfo = module.GetIslandObjectInfo(SceneNames.HomeScene, 1);
            Assert.Equal(chestInfo.StorageId, chest.GetComponent<BoxInteraction>().Id);
            Assert.True(core.Get<StoragesModule>().Contains(chestInfo.StorageId));

            // Spawned again, the chest keeps its record and its storage.
            tool.SpawnIslandObject(map.Objects[1], null);
            // Same means the module returns the very record object, not an equal copy.
            Assert.Same(chestInfo, module.GetIslandObjectInfo(SceneNames.HomeScene, 1));
            Assert.All(tool.GetComponentsInChildren<BoxInteraction>().Where(b => b.transform.position == chest.transform.position),
                b => Assert.Equal(chestInfo.StorageId, b.Id));
        }

        [Fact]
        public void ThePlayerWalksWithTheJoystickOnTheGroundAtTheEquipmentsSpeed()
        {
            var player = StartOnHomeLocation();
            var start = player.transform.position;
            // A finger held still where it touched the stick: the player stands.
            Push(Vector2.zero, () => false, 5);
            Assert.Equal(start, player.transform.position);
            // A finger on the stick, held and pulled down: the player walks back, away from the chest in front.
            Push(new Vector2(0f, -80f), () => false, 25);

            Assert.True(start.z - player.transform.position.z > 3f);
            // The precision argument compares to 3 decimal places, so x and y must not drift while
            // walking back.
            Assert.Equal(start.x, player.transform.position.x, 3);
            Assert.Equal(start.y, player.transform.position.y, 3);
            Assert.True(player.GetComponent<CharacterController>().isGrounded);

            // Boots put on make the same push carry the player further.
            start = player.transform.position;
            Push(new Vector2(80f, 0f), () => false, 8);
            var barefoot = player.transform.position.x - start.x;
            // The boots go straight onto the equipment, not through the inventory.
            UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>().Add("boots_leather", 1);
            start = player.transform.position;
            // The push goes the other way so the player stays near the start. The ratio is 11.667
            // / 11.333, about 1.029, so a barefoot 2.00 becomes about 2.06.
            Push(new Vector2(-80f, 0f), () => false, 8);
            // The walking speed, 10, gains the equipment's speed stat over 15: 20 barefoot, 25 in leather boots.
            Assert.Equal(barefoot * (10f + 25f / 15f) / (10f + 20f / 15f), start.x - player.transform.position.x, 3);
        }

        [Fact]
        public void AfterTheTutorialHungerAndThirstFallOverTime()
        {
            var player = StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var stats = core.Get<PlayerStatsModule>();
            var hunger = stats.GetHunger();
            // Before the tutorial is completed, 800 frames leave hunger untouched.
            RunFrames(800);
            Assert.Equal(hunger, stats.GetHunger());

            core.Get<TutorialModule>().SetStep(TutorialStep.Completed);
            RunFrames(760);

            // Thirst is compared with hunger - 1, so a new player starts with both equal.
            Assert.Equal(hunger - 1, stats.GetHunger());
            Assert.Equal(hunger - 1, player.GetComponent<SharedLogicPlayerStats>().GetThirst());
        }

        // The player, holding wood, is struck until dead; gives the dead pop-up once it shows.
        private static DeadPopUp DieHoldingWood(GameObject player, int wood)
        {
            UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Add("wood", wood);
            var receiver = player.GetComponent<DamageReceiver>();
            // Blows of 30 repeat until the receiver refuses damage. Health then reads exactly 0,
            // whatever the last blow's excess.
            while (receiver.CanBeDamaged())
            {
                receiver.Damage(30f, null);
            }
            // Get can return null before the pop-up is first made, hence the null check.
            RunUntil(() => SimpleUI.SimpleUI.Instance.Get<DeadPopUp>() != null
                && SimpleUI.SimpleUI.Instance.Get<DeadPopUp>().gameObject.activeSelf, 200);
            return SimpleUI.SimpleUI.Instance.Get<DeadPopUp>();
        }

        [Fact]
        public void AtNoHealthThePlayerDiesTheCorpseKeepsTheItemsAndTheDeadPopUpShows()
        {
            var player = StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var islands = core.Get<IslandObjectsModule>();
            var deaths = 0;
            // The handler is attached before the death so the single registration is counted.
            islands.OnDeathRegistration += () => deaths++;
            var position = player.transform.position;

            DieHoldingWood(player, 5);
            Assert.Equal(0f, core.Get<PlayerStatsModule>().GetHealth());
            Assert.True(player.GetComponent<SharedLogicPlayerStats>().IsDied());
            Assert.False(player.GetComponent<DamageReceiver>().CanBeDamaged());
            Assert.False(player.GetComponent<PlayerAutoHarvester>().enabled);

            // The death is registered once, where the player fell, and the corpse holds the items.
            var corpse = islands.GetDieInfo();
            Assert.Equal(1, deaths);
            Assert.Equal(SceneNames.HomeScene, corpse.IslandName);
            // The position taken before dying is the corpse's, so the player must not move
            // between.
            Assert.Equal(position, corpse.DieCoords.ToVector3());
            Assert.True(core.Get<StatisticModule>().GetTempStats(TemporaryStats.IsDeadLastTime, SceneNames.HomeScene));
            Assert.Equal(0, core.Get<PlayerInventoryModule>().Count("wood"));
            Assert.Equal(5, core.Get<StoragesModule>().Count(corpse.InventoryId, "wood"));

            // The next run finds the body where the player fell, holding the items.
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            var body = UnityEngine.Object.FindObjectOfType<DeadPlayer>();
            Assert.Equal(corpse.InventoryId, body.GetComponent<BoxInteraction>().Id);
            Assert.Equal(5, UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>().Count(corpse.InventoryId, "wood"));
        }

        [Fact]
        public void TheDeadPopUpRespawnsThePlayerWithTheItemsAndFullStatsForABlackMarkAndNotWithoutOne()
        {
            var player = StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var islands = core.Get<IslandObjectsModule>();
            var marks = core.Get<BlackMarkModule>();
            var popUp = DieHoldingWood(player, 5);
            var corpse = islands.GetDieInfo();

            // The first tap, with no black mark, is refused: the death record stays.
            TapChild(popUp, "_buyButton");
            Assert.NotNull(islands.GetDieInfo());
            marks.AddMark(1);
            TapChild(popUp, "_buyButton");

            // The respawn costs the one mark.
            Assert.Equal(0, marks.GetMarksAmount());
            Assert.Null(islands.GetDieInfo());
            Assert.Equal(5, core.Get<PlayerInventoryModule>().Count("wood"));
            // The items return to the inventory, and the corpse's storage is removed.
            Assert.False(core.Get<StoragesModule>().Contains(corpse.InventoryId));

            // Back on the island with full stats, the player is hurt by a blow again.
            RunUntil(() => GameObject.FindWithTag("Player") != player, 10);
            EngineLoop.Frame();
            var stats = core.Get<PlayerStatsModule>();
            Assert.Equal(PlayerStatsModule.MaxHealth, stats.GetHealth());
            GameObject.FindWithTag("Player").GetComponent<DamageReceiver>().Damage(30f, null);
            // From full health a blow of 30 lowers it by exactly 30.
            Assert.Equal(PlayerStatsModule.MaxHealth - 30f, stats.GetHealth());
        }

        [Fact]
        public void AtAPalmTheAttackButtonChopsItAndWoodReachesTheInventoryUntilItIsFelled()
        {
            var player = StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var palm = UnityEngine.Object.FindObjectOfType<ChopInteraction>().gameObject;
            // The player goes right until level with the palm, at most 40 frames, then forward for
            // 30 frames without a stop condition.
            Push(new Vector2(80f, 0f), () => player.transform.position.x >= palm.transform.position.x, 40);
            Push(new Vector2(0f, 80f), () => false, 30);
            Assert.Same(palm.GetComponent<ChopInteraction>(), AbstractInteraction.CurrentSelected);

            var attack = CustomButton.AllButtons1["Attack"];
            attack.OnPointerDown(new PointerEventData());
            // The first wood must come within 60 frames, and the palm must be felled within 300
            // more.
            RunUntil(() => core.Get<PlayerInventoryModule>().Count("wood") > 0, 60);
            RunUntil(() => !palm.activeSelf, 300);
            attack.OnPointerUp(new PointerEventData());

            Assert.Equal(1, core.Get<StatisticModule>().GetStatisticCount(ActionType.Interact, "palm_tree"));
            // Object 2 of the home map is the palm chopped here.
            Assert.True(core.Get<IslandObjectsModule>().GetIslandObjectInfo(SceneNames.HomeScene, 2).AlreadyInteracted);

            // The felled palm is gone in the next run too.
            Application.Quit();
            EngineLoop.Frame();
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            // The felled palm does not spawn again after the restart.
            Assert.Null(UnityEngine.Object.FindObjectOfType<ChopInteraction>());
        }

        [Fact]
        public void OnIsland1TheCrabSpawnsAfterItsTimeWalksUpToThePlayerAndItsBlowsLowerThePlayersHealth()
        {
            StartOnIsland1();
            var player = GameObject.FindWithTag("Player");
            var stats = UnitySharedLogic.Instance.SharedLogic.Get<PlayerStatsModule>();
            var health = stats.GetHealth();
            var spawnTime = Definitions.GetAll<AggroMobs>().Single(a => a.IslandName == "Island_1").SpawnTime;
            // The frame count runs to 10 frames before the spawn time. A spawn time of 5 at a
            // frame time of 0.02 gives 250 - 10 = 240 frames.
            RunFrames((int)(spawnTime / Time.deltaTime) - 10);
            Assert.DoesNotContain(HumanoidInput.HumanoidEnemyList, mob => mob.IsAgressive);

            // The crab must turn aggressive within 20 frames after that.
            RunUntil(() => HumanoidInput.HumanoidEnemyList.Any(mob => mob.IsAgressive), 20);
            var crab = HumanoidInput.HumanoidEnemyList.Single(mob => mob.IsAgressive).GetComponent<AggroIslandMob>();
            Assert.Equal("crab", crab.GetMobID());

            // It walks up to the player, who stands still, and strikes once a second.
            RunUntil(() => stats.GetHealth() < health, 400);
            Assert.True(Vector3.Distance(player.transform.position, crab.transform.position) < 1.5f);
            Assert.Equal(health - crab.DamageOfMob, stats.GetHealth());
            // The second blow must land within the next 55 frames, and no third one may.
            RunFrames(55);

            Assert.Equal(health - crab.DamageOfMob * 2, stats.GetHealth());
        }

        [Fact]
        public void ANewPlayerGoesThroughTheTutorialFromLookingAroundToItsEndWithTheHudsControls()
        {
            var player = StartOnHomeLocation();
            var tutorial = UnitySharedLogic.Instance.SharedLogic.Get<TutorialModule>();
            Assert.Equal(TutorialStep.EyeСontrol, tutorial.GetStep());

            // A swipe across the touch pad turns the player round.
            Swipe(new Vector2(40f, 0f), () => tutorial.GetStep() == TutorialStep.OpenContainer);

            // The container beside the player opens while the attack button is held on it, and its items are taken.
            var attack = CustomButton.AllButtons1["Attack"];
            // The container is already selected at the start, so no walking is needed.
            Assert.IsType<BoxInteraction>(AbstractInteraction.CurrentSelected);
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => tutorial.GetStep() == TutorialStep.GetItemsFromContainer, 150);
            attack.OnPointerUp(new PointerEventData());
            var view = SimpleUI.SimpleUI.Instance.Get<InventoryView>();
            view.GetTakeAllBtnRect().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.OpenInvetory, 5);
            Assert.Equal(1, UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count("pickaxe_stone"));
            var raftButton = Hud().transform.Find("ActionButtons/Raft").GetComponent<Image>();
            // The raft button stays hidden until the tutorial ends, and is checked again at the
            // end.
            Assert.False(raftButton.enabled);

            // The HUD's inventory button, the pickaxe put in hand, and the inventory closed: on to gathering.
            TapChild(Hud(), "InventoryButton");
            RunUntil(() => tutorial.GetStep() == TutorialStep.ItemsEquiping, 5);
            view.GetRectTransformByName("pickaxe_stone").GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
            view.GetUseBtnRect().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.CloseInventory, 5);
            view.GetCloseBtnRect().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.ResourceCollection, 5);

            // Wood from the palm with the pickaxe, the chest's stones, and the axe crafted on the HUD's craft screen.
            var inventory = UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>();
            var palm = UnityEngine.Object.FindObjectOfType<ChopInteraction>().transform.position;
            // The player turns back until facing within 3 degrees of a yaw of 0.
            Swipe(new Vector2(-40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 0f)) < 3f);
            Push(new Vector2(80f, 0f), () => player.transform.position.x >= palm.x, 40);
            Push(new Vector2(0f, 80f), () => false, 30);
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => inventory.Count("wood") >= 3, 60);
            attack.OnPointerUp(new PointerEventData());
            // The container's items included two stones.
            Assert.Equal(2, inventory.Count("stone"));
            TapChild(Hud(), "CraftButton");
            EngineLoop.Frame();
            var craft = SimpleUI.SimpleUI.Instance.Get<CraftView>();
            craft.NotifyOnSelect("axe_stone");
            craft.GetRectOfCraftButton().GetComponent<Button>().onClick.Invoke();
            // Crafting takes time, so the test waits up to 400 frames for the next step.
            RunUntil(() => tutorial.GetStep() == TutorialStep.CloseCraftAfterAxe, 400);
            craft.GetCloseButtonRect().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.Chop, 5);

            // A stroke more at the palm: on to the shop.
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => tutorial.GetStep() == TutorialStep.OpenShop, 100);
            attack.OnPointerUp(new PointerEventData());

            // The HUD's shop button and the mail's tab, empty for a new player, and the shop closed: on to the chest.
            TapChild(Hud(), "ShopButton");
            RunUntil(() => tutorial.GetStep() == TutorialStep.OpenMailItems, 5);
            var shop = SimpleUI.SimpleUI.Instance.Get<ShopManagerUI>();
            Assert.Empty(UnitySharedLogic.Instance.SharedLogic.Get<MailStorageModule>().GetAllItems());
            shop.GetShopContents().GetToggle(ShopManagerUI.ShopType.Mail).isOn = true;
            RunUntil(() => tutorial.GetStep() == TutorialStep.CloseShop, 5);
            shop.BtnClose.onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.Build, 5);

            // The palm's wood (a stroke more if needed) made into six planks, and the chest, open from the start, crafted from them.
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => inventory.Count("wood") >= 6, 100);
            attack.OnPointerUp(new PointerEventData());
            TapChild(Hud(), "CraftButton");
            EngineLoop.Frame();
            craft.NotifyOnSelect("plank");
            // Each press must raise the plank count by at least 2 before the next one: three
            // presses reach 6.
            for (var planks = 2; planks <= 6; planks += 2)
            {
                craft.GetRectOfCraftButton().GetComponent<Button>().onClick.Invoke();
                RunUntil(() => inventory.Count("plank") >= planks, 200);
            }
            // The step stays on Build throughout the plank crafting.
            Assert.Equal(TutorialStep.Build, tutorial.GetStep());
            craft.NotifyOnSelect("chest_wood");
            craft.GetRectOfCraftButton().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.CloseCraftAfterBox, 700);
            craft.GetCloseButtonRect().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.BuildChest, 5);

            // The chest placed on the raft with the build button.
            Push(new Vector2(-80f, 0f), () => player.transform.position.x <= 0f, 40);
            var raft = WalkOntoTheRaftAndLookDown(player);
            UnityEngine.Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
            PlaceWithTheBuildButton(ChestEntry());
            RunUntil(() => tutorial.GetStep() == TutorialStep.OpenPirateContainer, 5);
            Assert.Equal(raft.Find("Deck").position, PlacedChest().transform.position);

            // Back to the pirates' chest, opened with the attack button and emptied: the tutorial ends.
            var pirateChest = UnityEngine.Object.FindObjectsOfType<BoxInteraction>().Single(b => b.name.StartsWith("PirateChest"));
            var head = player.GetComponent<FirstPersonControl>().CameraParent;
            // Looking level reads as a pitch of 1 degree or less, or above 180 once it wraps. A
            // pitch of -5 reads 355.
            Swipe(new Vector2(0f, 40f), () => head.eulerAngles.x <= 1f || head.eulerAngles.x > 180f);
            Swipe(new Vector2(40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 0f)) < 5f);
            Push(new Vector2(0f, 80f), () => AbstractInteraction.CurrentSelected == pirateChest, 200);
            attack.OnPointerDown(new PointerEventData());
            RunUntil(() => tutorial.GetStep() == TutorialStep.GetPirateLoot, 400);
            attack.OnPointerUp(new PointerEventData());
            Assert.Equal(pirateChest.Id, view.GetOtherInventoryIndex());
            view.GetTakeAllBtnRect().GetComponent<Button>().onClick.Invoke();
            RunUntil(() => tutorial.GetStep() == TutorialStep.Completed, 5);
            // Two frames let the tutorial manager be destroyed. The `== null` check uses Unity's
            // equality, which also counts a destroyed object as null.
            RunFrames(2);
            Assert.True(UnityEngine.Object.FindObjectOfType<Tutorial.TutorialManager>() == null);
            Assert.True(raftButton.enabled);
            Assert.False(FirstPersonControl.IsLockMove);
        }

        [Fact]
        public void AHeldChestIsPlacedOnTheRaftWithTheBuildButtonAndIsBackInTheNextRun()
        {
            var player = StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var inventory = core.Get<PlayerInventoryModule>();

            // The player turns round to the raft, walks onto it (staying on the island), and looks down at its deck.
            var raft = WalkOntoTheRaftAndLookDown(player);

            // The building controls: with no chest held the chest is not offered; a held one is, and the build button places it.
            UnityEngine.Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            EngineLoop.Frame();
            var chestEntry = ChestEntry();
            Assert.False(chestEntry.gameObject.activeSelf);
            inventory.Add("chest_wood", 1);
            EngineLoop.Frame();
            Assert.True(chestEntry.gameObject.activeSelf);
            PlaceWithTheBuildButton(chestEntry);

            Assert.Equal(0, inventory.Count("chest_wood"));
            var placed = PlacedChest();
            Assert.Equal(raft.Find("Deck").position, placed.transform.position);
            Assert.Single(core.Get<FurnitureModule>().GetContainers(), c => c.ID == (byte)FurnIDEnum.chest_wood);
            var position = placed.transform.position;

            // The player closes the game and starts it again.
            Application.Quit();
            EngineLoop.Frame();
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            var loaded = PlacedChest();
            Assert.Equal(position, loaded.transform.position);
            Assert.NotNull(loaded.GetComponent<BoxInteraction>());
        }

        // The player turns round to the raft, walks onto it (staying on the island), and looks down at its deck; gives the raft.
        internal static Transform WalkOntoTheRaftAndLookDown(GameObject player)
        {
            Swipe(new Vector2(40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 180f)) < 5f);
            // Walking onto the raft brings up a yes/no dialog. The no button keeps the player on
            // the island.
            Push(new Vector2(0f, 80f), () => UnityEngine.Object.FindObjectOfType<SimpleUI.YesNoDialog.YesNoDialog>() != null, 100);
            TapChild(UnityEngine.Object.FindObjectOfType<SimpleUI.YesNoDialog.YesNoDialog>(), "_noButton");
            var raft = UnityEngine.Object.FindObjectOfType<IslandRaft>().transform;
            // The player walks on until within 1 unit past the raft's z.
            Push(new Vector2(0f, 80f), () => player.transform.position.z <= raft.position.z + 1f, 100);
            var head = player.GetComponent<FirstPersonControl>().CameraParent;
            Swipe(new Vector2(0f, -40f), () => head.eulerAngles.x >= 45f);
            return raft;
        }

        // The chest the player placed, beside the broken workbench that a new game's raft carries.
        internal static GameObject PlacedChest()
        {
            // Single requires the placed chest to be the only chest_wood furniture.
            return GameObject.FindGameObjectsWithTag("Furniture").Single(f => f.GetComponent<FurnUnit>().GetID() == "chest_wood");
        }

        // The chest's entry in the open building controls.
        internal static SimpleUI.FurnUnitUI ChestEntry()
        {
            return UnityEngine.Object.FindObjectOfType<FurnManager>().GetComponentsInChildren<SimpleUI.FurnUnitUI>(true)
                .Single(e => e.GetID() == "chest_wood");
        }

        // Taps the building controls' tab of that name.
        internal static void TapTab(string name)
        {
            // The tab is found by its path under the building controls. Setting isOn fires the
            // toggle's change.
            UnityEngine.Object.FindObjectOfType<SimpleUI.BuildingShower>().transform.Find("Tabs/" + name).GetComponent<Toggle>().isOn = true;
        }

        // Chooses the entry in the building controls and taps the build button.
        internal static void PlaceWithTheBuildButton(SimpleUI.FurnUnitUI entry)
        {
            entry.GetToggle().isOn = true;
            // Three frames let the held preview come up before building. Four afterwards let the
            // placement settle.
            RunFrames(3);
            var build = CustomButton.AllButtons1["Build"];
            build.OnPointerDown(new PointerEventData());
            build.OnPointerUp(new PointerEventData());
            RunFrames(4);
        }

        // The player turns to the raft, walks up to it, looks down at the free place beside its deck and chooses
        // the foundation in the building controls; gives the raft.
        internal static Transform ChooseAFoundationBesideTheRaft(GameObject player)
        {
            var raft = UnityEngine.Object.FindObjectOfType<IslandRaft>().transform;
            Swipe(new Vector2(40f, 0f), () => Math.Abs(Mathf.DeltaAngle(player.transform.eulerAngles.y, 180f)) < 5f);
            // The player stops 6 units short of the raft and looks down 30 degrees, at the free
            // place beside the deck.
            Push(new Vector2(0f, 80f), () => player.transform.position.z <= raft.position.z + 6f, 100);
            var head = player.GetComponent<FirstPersonControl>().CameraParent;
            Swipe(new Vector2(0f, -40f), () => head.eulerAngles.x >= 30f);

            UnityEngine.Object.FindObjectOfType<ShowHideBuildButton>().GetComponent<Button>().onClick.Invoke();
            TapTab("Builds");
            EngineLoop.Frame();
            // The first build entry is the foundation chosen here.
            UnityEngine.Object.FindObjectOfType<BuildManager>().GetComponentsInChildren<SimpleUI.BuildUnitUI>()[0].GetToggle().isOn = true;
            RunFrames(3);
            return raft;
        }

        [Fact]
        public void AFoundationIsBuiltBesideTheRaftFromHeldPlanksAndRefusedWithoutThem()
        {
            var player = StartOnHomeLocation();
            var core = UnitySharedLogic.Instance.SharedLogic;

            // The foundation chosen beside the raft; the build button is refused without its planks.
            var raft = ChooseAFoundationBesideTheRaft(player);
            var build = CustomButton.AllButtons1["Build"];
            build.OnPointerDown(new PointerEventData());
            build.OnPointerUp(new PointerEventData());
            RunFrames(2);
            // Without planks the build is refused: no build of "found_1" is counted.
            Assert.Equal(0, core.Get<StatisticModule>().GetStatisticCount(ActionType.Build, "found_1"));

            // Four planks meet the cost exactly, so none are left after building.
            core.Get<PlayerInventoryModule>().Add("plank", 4);
            build.OnPointerDown(new PointerEventData());
            build.OnPointerUp(new PointerEventData());
            RunFrames(2);

            Assert.Equal(1, core.Get<StatisticModule>().GetStatisticCount(ActionType.Build, "found_1"));
            Assert.Equal(0, core.Get<PlayerInventoryModule>().Count("plank"));
            var foundation = raft.Find("Deck").GetComponentInChildren<BuildUnit>();
            Assert.Equal(1, foundation.GetLevel());
            // The foundation snaps to the raft's "FoundAnchor" point.
            Assert.Equal(raft.Find("FoundAnchor").position, foundation.transform.position);
        }

        [Fact]
        public void AFoundationBuiltBesideTheRaftIsBackWithTheRaftsBaseInTheNextRun()
        {
            var player = StartOnHomeLocation();
            var saver = UnityEngine.Object.FindObjectOfType<BuildSaver>();
            // A new raft's base has 41 build units. After the restart the one built here makes 42.
            Assert.Equal(41, saver.GetComponentsInChildren<BuildUnit>().Length);

            var raft = ChooseAFoundationBesideTheRaft(player);
            UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Add("plank", 4);
            var build = CustomButton.AllButtons1["Build"];
            build.OnPointerDown(new PointerEventData());
            build.OnPointerUp(new PointerEventData());
            RunFrames(4);
            var position = raft.Find("Deck").GetComponentInChildren<BuildUnit>().transform.position;

            // The player closes the game and starts it again.
            Application.Quit();
            EngineLoop.Frame();
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            var units = UnityEngine.Object.FindObjectOfType<BuildSaver>().GetComponentsInChildren<BuildUnit>();
            Assert.Equal(42, units.Length);
            var loaded = Assert.Single(units, u => u.transform.position == position);
            Assert.Equal(1, loaded.GetLevel());
            // The loaded unit keeps its level and path from the save.
            Assert.Equal("FoundWoodNew", loaded.GetPath());
        }
}
}
