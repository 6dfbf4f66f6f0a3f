using System;
using System.Collections.Generic;
using Comics;
using GameItems;
using GameUI.Comics;
using GameUI.Helper;
using HelperSystem;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The older version's helper hints and its new game comics.
    [Collection("Engine")]
    public class HelperAndComicsTests : IDisposable
    {
        public HelperAndComicsTests()
        {
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            InventoryDB.DisposeInventoryDb();
            SceneManager.sceneLoaded += CreateHelperSceneRoot;
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= CreateHelperSceneRoot;
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
        }

        // What Unity finds in the helper's scene when it loads: its canvas.
        private static void CreateHelperSceneRoot(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == "Message Helper")
            {
                UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/Helper/MessageHelper"));
            }
        }

        [Fact]
        public void AHintShowsWhenThePlayerHasAnItemToEquipInTheOpenInventoryAndIsReportedDoneWhenClosed()
        {
            // The item database the game ships: a fishing hook is a weapon.
            var items = InventoryDB.itemsDB._connection;
            items.CreateTable<ItemDataDB>();
            items.DeleteAll<ItemDataDB>();
            items.Insert(new ItemDataDB { id = (int)AllItems.FishingHook, name = "FishingHook", itemType = ItemTypes.Weapon, stackCount = 1 });
            var helper = HelperController.Instance;
            var shown = new List<HelperMessageType>();
            var done = new List<HelperMessageType>();
            helper.OnCompleteCondition += shown.Add;
            helper.OnCompleteAction += done.Add;

            // A saved game's scene (its tutorial is behind): the slot is loaded, the player carries a weapon and opens the inventory.
            MySingleton.isNewGame = false;
            SaveController.GlobalSaveId = 1;
            SceneManager.LoadSceneAsync("GameScene");
            for (int i = 0; i < 10 && helper.UIController == null; i++)
            {
                EngineLoop.Frame();
            }
            Placeholders.Create<SaveController>();
            UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GameScene/GameCanvas"));
            EngineLoop.Frame();
            InventoryDB.inventoryDB.AddItem((int)AllItems.FishingHook, 1, true);
            RunFrames(2);
            Assert.Empty(shown);

            InterfaceController.Instance.SetActivePanel(InterfaceController.Instance.PlayerCanvas);
            RunFrames(120);

            Assert.Equal(new[] { HelperMessageType.HasItemToEquip }, shown);
            Assert.True(helper.IsShowing);
            var view = helper.UIController.transform.Find("Views/Top");
            Assert.Equal("You have something to equip: tap it to take it in hand", view.Find("Message").GetComponent<Text>().text);
            Assert.Empty(done);

            view.GetComponent<HelperUIView>().Btn_close();
            RunFrames(2);

            Assert.Equal(new[] { HelperMessageType.HasItemToEquip }, done);
            Assert.False(helper.IsShowing);
            Assert.True(helper.IsComplete(HelperMessageType.HasItemToEquip));

            // The slot is saved; on the next start the hint stays done.
            SaveController.instance.Save();
            SingletonMonoBehaviours.DestroyAll();
            Assert.False(HelperController.Instance.IsComplete(HelperMessageType.HasItemToEquip));
            SaveController.instance.Load();
            Assert.True(HelperController.Instance.IsComplete(HelperMessageType.HasItemToEquip));
        }

        [Fact]
        public void TheNewGameComicsTurnsItsPagesAndThenStartsANewGame()
        {
            var view = Placeholders.Create<ComicsUIView>();
            var pages = new List<int>();
            view.OnSlideChanged += pages.Add;

            Placeholders.Create<ComicsController>();
            for (int i = 0; i < 3000 && SceneManager.GetActiveScene().name != "loadingScene"; i++)
            {
                EngineLoop.Frame();
            }

            Assert.Equal(new[] { 0, 1, 2 }, pages);
            Assert.Equal("loadingScene", SceneManager.GetActiveScene().name);
            Assert.Equal("GameScene", LevelLoader.LevelToLoad);
            Assert.True(MySingleton.isNewGame);
        }
    }
}
