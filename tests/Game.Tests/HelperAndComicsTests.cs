/*
 * Drives two UI flows frame by frame in the engine. The first is the helper hint for an item to
 * equip, from showing to done and on through a save and reload. The second is the new-game comics,
 * from its first page to loading a new game. Dispose stops the host and deletes the save, so the
 * next test does not load this one's slot.
 */
using System;
using System.Collections.Generic;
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
        public void Dispose()
        {
            StopHost();
            SaveController.DeleteSave();
        }

        [Fact]
        public void AHintShowsWhenThePlayerHasAnItemToEquipInTheOpenInventoryAndIsReportedDoneWhenClosed()
        {
            // A saved game's scene (its tutorial is behind), with the helper's scene beside it.
            OlderGameFlowTests.StartGameScene(false, 1);
            var helper = HelperController.Instance;
            // Waits at most ten frames for the helper's UI controller, so a missing one fails the
            // asserts below instead of hanging.
            for (int i = 0; i < 10 && helper.UIController == null; i++)
            {
                EngineLoop.Frame();
            }
            var shown = new List<HelperMessageType>();
            var done = new List<HelperMessageType>();
            helper.OnCompleteCondition += shown.Add;
            helper.OnCompleteAction += done.Add;

            // The player carries a fishing hook, a weapon in the item table the game ships, and opens the inventory.
            InventoryDB.inventoryDB.AddItem((int)AllItems.FishingHook, 1, true);
            // With the inventory still closed, no hint may show yet.
            RunFrames(2);
            Assert.Empty(shown);

            InterfaceController.Instance.SetActivePanel(InterfaceController.Instance.PlayerCanvas);
            // Once the player canvas is open, 120 frames are given for the hint's condition to be
            // met and shown.
            RunFrames(120);

            Assert.Equal(new[] { HelperMessageType.HasItemToEquip }, shown);
            Assert.True(helper.IsShowing);
            var view = helper.UIController.transform.Find("Views/Top");
            Assert.Equal("You have something to equip: tap it to take it in hand", view.Find("Message").GetComponent<Text>().text);
            Assert.Empty(done);

            // Closing the view is what reports the hint done: it moves from shown to done, stops
            // showing and is marked complete.
            view.GetComponent<HelperUIView>().Btn_close();
            RunFrames(2);

            Assert.Equal(new[] { HelperMessageType.HasItemToEquip }, done);
            Assert.False(helper.IsShowing);
            Assert.True(helper.IsComplete(HelperMessageType.HasItemToEquip));

            // The slot is saved; when it is loaded again the hint stays done.
            SaveController.instance.Save();
            // Loading the saved slot again must still report the hint complete.
            OlderGameFlowTests.StartGameScene(false, 1);
            Assert.True(HelperController.Instance.IsComplete(HelperMessageType.HasItemToEquip));
        }

        [Fact]
        public void TheNewGameComicsTurnsItsPagesAndThenStartsANewGame()
        {
            OlderGameFlowTests.StartAt("Comics");
            var view = UnityEngine.Object.FindObjectOfType<ComicsUIView>();
            var pages = new List<int> { view.CurrentSlideID };
            // Runs up to 3000 frames until the loading scene is active, keeping each slide id that
            // differs from the last one kept, so pages lists the order of page turns.
            for (int i = 0; i < 3000 && SceneManager.GetActiveScene().name != "loadingScene"; i++)
            {
                EngineLoop.Frame();
                // Unity's null check skips the view once its object is destroyed with the comics
                // scene.
                if (view != null && view.CurrentSlideID != pages[pages.Count - 1])
                {
                    pages.Add(view.CurrentSlideID);
                }
            }

            Assert.Equal(new[] { 0, 1, 2, 3 }, pages);
            Assert.Equal("loadingScene", SceneManager.GetActiveScene().name);
            // The comics end by starting a new game: the loader targets GameScene and the new-game
            // flag is set.
            Assert.Equal("GameScene", LevelLoader.LevelToLoad);
            Assert.True(MySingleton.isNewGame);
        }
    }
}
