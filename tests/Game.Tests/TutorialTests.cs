using System.Collections.Generic;
using System.Linq;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using Core.Character.FirstPersonHands;
using Core.Character.InputSpace;
using Core.Interactions;
using Core.Interactions.Concrete;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI.Craft;
using SimpleUI.Inventory;
using Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class TutorialTests : System.IDisposable
    {
        // The steps lock the player's movement in statics; unlock it for the tests that follow.
        public void Dispose()
        {
            PlayerInput.IsLockMove = false;
            FirstPersonControl.IsLockMove = false;
        }

        private static TutorialModule StartTutorialAt(TutorialStep step)
        {
            EngineLoop.Reset();
            EngineLoop.Frame();
            var logic = Placeholders.Create<UnitySharedLogic>();
            logic.DeleteSave();
            Placeholders.Create<SimpleUI.SimpleUI>();
            SceneManager.LoadScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            var tutorial = logic.SharedLogic.Get<TutorialModule>();
            tutorial.SetStep(step);
            Placeholders.Create<BorderManager>();
            var targets = Placeholders.Create<TargetManager>();
            SetField(targets, "_targets", new List<Transform> { new GameObject("Pirate_Tutor").transform });
            Placeholders.Create<TutorialManager>();
            return tutorial;
        }

        [Fact]
        public void OpeningTheShopAdvancesTheTutorialToTheMailItems()
        {
            var tutorial = StartTutorialAt(TutorialStep.OpenShop);
            RunFrames(3);
            Assert.Equal(TutorialStep.OpenShop, tutorial.GetStep());

            SimpleUI.SimpleUI.Instance.Show<ShopManagerUI>();
            RunFrames(2);
            Assert.Equal(TutorialStep.OpenMailItems, tutorial.GetStep());

            UnitySharedLogic.Instance.Save();
            var saved = ReadSavedState<TutorialState>(typeof(TutorialModule).FullName);
            Assert.Equal(TutorialStep.OpenMailItems, saved.CurrentStep);
        }

        [Fact]
        public void ClosingTheContainerLeadsTheTutorialToOpeningTheInventory()
        {
            var tutorial = StartTutorialAt(TutorialStep.CloseContainer);
            EngineLoop.Frame();
            Assert.True(PlayerInput.IsLockMove);

            // The container's inventory screen is not open: the player has closed it.
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenInvetory, tutorial.GetStep());
        }

        [Fact]
        public void LeavingThePirateChestBeforeTakingItsLootSendsTheTutorialBackToOpeningIt()
        {
            var tutorial = StartTutorialAt(TutorialStep.GetPirateLoot);

            // The chest's screen is not open: the step sends the player back to it and frees the movement it locked.
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenPirateContainer, tutorial.GetStep());
            Assert.False(FirstPersonControl.IsLockMove);
        }

        // A player's tap on a button the screen holds.
        private static void Tap(RectTransform button)
        {
            button.GetComponent<Button>().onClick.Invoke();
        }

        // Runs frames until the tutorial has left the step, or gives up after that many.
        private static void RunUntilLeft(TutorialModule tutorial, TutorialStep step, int frames = 400)
        {
            for (int i = 0; i < frames && tutorial.GetStep() == step; i++)
            {
                EngineLoop.Frame();
            }
        }

        [Fact]
        public void ANewPlayerWalksTheTutorialFromLookingAroundToItsEnd()
        {
            var tutorial = StartTutorialAt(TutorialStep.EyeСontrol);
            var player = CreatePlayer();
            var core = UnitySharedLogic.Instance.SharedLogic;
            var inventory = core.Get<PlayerInventoryModule>();
            var storages = core.Get<StoragesModule>();

            // Looking around: a small turn is not enough, a wide one is.
            RunFrames(3);
            Assert.True(PlayerInput.IsLockMove);
            var message = Object.FindObjectOfType<TutorialMessage>();
            Assert.Equal("Swipe the screen to look around", GetField<TMPro.TextMeshProUGUI>(message, "_textMeshPro").text);
            player.transform.rotation = Quaternion.Euler(0f, 20f, 0f);
            RunFrames(2);
            Assert.Equal(TutorialStep.EyeСontrol, tutorial.GetStep());
            player.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenContainer, tutorial.GetStep());
            Assert.False(PlayerInput.IsLockMove);

            // The container is opened by holding its interaction; its screen leads to taking its items.
            var box = StartOpeningBox(storages, player, "chest_island_common", ("wood", 2), ("pickaxe_stone", 1));
            RunUntilLeft(tutorial, TutorialStep.OpenContainer);
            Assert.Equal(TutorialStep.GetItemsFromContainer, tutorial.GetStep());
            var view = SimpleUI.SimpleUI.Instance.GetOrCreate<InventoryView>();
            Assert.Equal(box.Id, view.GetOtherInventoryIndex());
            Tap(view.GetTakeAllBtnRect());
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenInvetory, tutorial.GetStep());
            Assert.False(view.gameObject.activeSelf);

            // The inventory's own screen leads to equipping a weapon, then to closing it.
            RunFrames(2);
            Assert.True(FirstPersonControl.IsLockMove);
            view.ShowWtihPlayerDoll();
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.ItemsEquiping, tutorial.GetStep());
            view.GetRectTransformByName("pickaxe_stone").GetComponent<UIGameItemTouchHandler>().OnPointerClick(new PointerEventData());
            Tap(view.GetUseBtnRect());
            RunUntilLeft(tutorial, TutorialStep.ItemsEquiping, 5);
            Assert.Equal(TutorialStep.CloseInventory, tutorial.GetStep());
            Tap(view.GetCloseBtnRect());
            RunUntilLeft(tutorial, TutorialStep.CloseInventory, 5);
            Assert.Equal(TutorialStep.ResourceCollection, tutorial.GetStep());

            // Gathering wood and stone and crafting the axe on the craft screen.
            inventory.Add("wood", 1);
            inventory.Add("stone", 2);
            RunFrames(2);
            Assert.Equal(TutorialStep.ResourceCollection, tutorial.GetStep());
            var craft = SimpleUI.SimpleUI.Instance.GetOrCreate<CraftView>();
            var craftButton = craft.GetRectOfCraftButton().GetComponent<Button>();
            SimpleUI.SimpleUI.Instance.Show<CraftView>();
            EngineLoop.Frame();
            craft.NotifyOnSelect("axe_stone");
            craftButton.onClick.Invoke();
            RunUntilLeft(tutorial, TutorialStep.ResourceCollection);
            Assert.Equal(TutorialStep.CloseCraftAfterAxe, tutorial.GetStep());
            Assert.Equal(1, inventory.Count("axe_stone"));
            SimpleUI.SimpleUI.Instance.Hide<CraftView>();
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.Chop, tutorial.GetStep());

            // A chopped tree's wood.
            RunFrames(2);
            Assert.Equal(TutorialStep.Chop, tutorial.GetStep());
            inventory.Add("wood", 3);
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenShop, tutorial.GetStep());

            // The shop's steps: the mail's items are taken, then the shop is closed.
            Placeholders.Create<Store.StoreManager>();
            Placeholders.Create<AdsManager>();
            var shop = ShopTests.OpenShop();
            Assert.Equal(TutorialStep.OpenMailItems, tutorial.GetStep());
            var mail = core.Get<MailStorageModule>();
            mail.AddItem("plank", 6, "Tutorial");
            RunFrames(2);
            shop.GetShopContents().GetToggle(ShopManagerUI.ShopType.Mail).isOn = true;
            shop.ShowContent(ShopManagerUI.ShopType.Mail);
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenMailItems, tutorial.GetStep());
            while (mail.GetAllItems().Count > 0)
            {
                TapField(ShopTests.RowOf<MailShopObject>(shop, ShopManagerUI.ShopType.Mail), "_getButton");
                EngineLoop.Frame();
            }
            RunUntilLeft(tutorial, TutorialStep.OpenMailItems, 5);
            Assert.Equal(TutorialStep.CloseShop, tutorial.GetStep());
            shop.BtnClose.onClick.Invoke();
            RunUntilLeft(tutorial, TutorialStep.CloseShop, 5);
            Assert.Equal(TutorialStep.Build, tutorial.GetStep());

            // Crafting the chest: its recipe is opened with skill points at the third level.
            core.Get<ExperienceModule>().AddExp(1000);
            core.Get<SkillpointsModule>().AddPoints(2);
            Assert.Equal(6, inventory.Count("plank"));
            SimpleUI.SimpleUI.Instance.Show<CraftView>();
            EngineLoop.Frame();
            craft.NotifyOnSelect("chest_wood");
            craft.GetComponentsInChildren<Button>(true).First(b => b.name == "_openButton").onClick.Invoke();
            craftButton.onClick.Invoke();
            RunUntilLeft(tutorial, TutorialStep.Build, 700);
            Assert.Equal(TutorialStep.CloseCraftAfterBox, tutorial.GetStep());
            Assert.Equal(1, inventory.Count("chest_wood"));
            Assert.True(FirstPersonControl.IsLockMove);
            SimpleUI.SimpleUI.Instance.Hide<CraftView>();
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.BuildChest, tutorial.GetStep());

            // Placing the chest on the raft: the furniture manager records it as built.
            RunFrames(2);
            Assert.Equal(TutorialStep.BuildChest, tutorial.GetStep());
            inventory.Remove("chest_wood", 1);
            core.Get<StatisticModule>().StoreStatitic(ActionType.Build, "chest_wood", 1);
            EngineLoop.Frame();
            Assert.Equal(TutorialStep.OpenPirateContainer, tutorial.GetStep());

            // The pirates' chest: opened, emptied, and the tutorial ends as the chest already stands.
            var pirateBox = StartOpeningBox(storages, player, "pirate_chest", ("stone", 4));
            RunUntilLeft(tutorial, TutorialStep.OpenPirateContainer);
            Assert.Equal(TutorialStep.GetPirateLoot, tutorial.GetStep());
            Assert.Equal(pirateBox.Id, view.GetOtherInventoryIndex());
            Tap(view.GetTakeAllBtnRect());
            RunFrames(2);
            Assert.Equal(TutorialStep.Completed, tutorial.GetStep());
            Assert.True(Object.FindObjectOfType<TutorialManager>() == null);
            Assert.False(FirstPersonControl.IsLockMove);

            UnitySharedLogic.Instance.Save();
            Assert.Equal(TutorialStep.Completed, ReadSavedState<TutorialState>(typeof(TutorialModule).FullName).CurrentStep);
        }

        // A chest on the island whose interaction the player starts holding; it opens once its interaction time is over.
        private static BoxInteraction StartOpeningBox(StoragesModule storages, GameObject player, string chestId, params (string Id, int Count)[] items)
        {
            var box = new GameObject("Box").AddComponent<BoxInteraction>();
            box.FurnitureType = FurnitureType.box;
            box.Id = storages.RegisterStorage(4);
            foreach (var item in items)
            {
                storages.Add(box.Id, item.Id, item.Count);
            }
            box._boxNameKey = chestId;
            box.SetObjectToSave(1, 0, IslandObject.CreateById(1, 0));
            box.Run(player);
            return box;
        }
    }
}
