/*
 * Tests the game as the host starts it: a new player's way from the loading scene to the home
 * island, the reload a bad token answer asks for, and notifications held until the HUD shows. The
 * constructor and Dispose both call StopHost, so each test starts with no game left running. The
 * constructor also deletes the save, so each test begins as a new player. The "Engine" collection
 * keeps these tests from running in parallel with the other classes that share the engine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using Core;
using Networking;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UI;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    [Collection("Engine")]
    public class StartTests : IDisposable
    {
        public StartTests()
        {
            // Ends any game another test left running before its save is removed, so that
            // StartHost finds no save.
            StopHost();
            File.Delete(UnitySharedLogic.SavePath);
        }

        public void Dispose()
        {
            StopHost();
        }

        [Fact]
        public void ANewPlayerGoesFromTheLoadingSceneToHomeLocation()
        {
            StartHost();
            // StartHost leaves the loading scene active; reaching the home scene takes frames.
            Assert.Equal(SceneNames.LoadingScene, SceneManager.GetActiveScene().name);

            // Runs at most 60 frames and fails the test if the home scene is not active by then.
            RunUntilScene(SceneNames.HomeScene);

            // InfoStatus is the failure message when initialization did not finish.
            Assert.True(UnitySharedLogic.Instance.IsInitialized, UnitySharedLogic.Instance.InfoStatus);
            UnitySharedLogic.Instance.Save();
            // The saved state is looked up by the hash of the module's full type name; a new
            // player's current island is the home scene.
            Assert.Equal(SceneNames.HomeScene, ReadSavedState<IslandObjectState>(typeof(IslandObjectsModule).FullName).CurrentIsland);
            Assert.True(SimpleUI.SimpleUI.Instance.Get<HUDView>().gameObject.activeSelf);
            Assert.True(NotificationsManager.HasInstance);
        }

        [Fact]
        public void ABadTokenAnswerAsksForAReloadThatStartsTheGameAnewFromTheSave()
        {
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            var firstLogic = UnitySharedLogic.Instance;
            // Marks the first island as exited in the save, so the reloaded game's state can be
            // told apart from a new player's.
            firstLogic.SharedLogic.Get<IslandObjectsModule>().ExitIsland(SceneNames.HomeScene);
            firstLogic.Save();
            // A non-empty token, so its clearing on the bad-token answer can be seen.
            TokenManager.Token = "old-token";
            var errors = new List<ResponseStatus>();
            // Key 7 matches the response's Time, so both the callback and the error handler belong
            // to that response; the error handler records each status it gets.
            Networking.CommandProcessor.AddCallBack(7, data => { });
            Networking.CommandProcessor.AddErrorHandler(7, errors.Add);

            Networking.CommandProcessor.Process(new CmdResponse { Time = 7, Status = ResponseStatus.BadToken });

            Assert.Equal(new[] { ResponseStatus.BadToken }, errors);
            Assert.Equal(string.Empty, TokenManager.Token);
            // After the bad token the old logic stops saving, so the save written before it is the
            // one the reload reads.
            Assert.False(firstLogic.CanSave);
            var dialog = UnityEngine.Object.FindObjectOfType<SimpleUI.YesNoDialog.YesNoDialog>();
            dialog.transform.Find("_yesButton").GetComponent<Button>().onClick.Invoke();

            Assert.Equal(SceneNames.LoadingScene, SceneManager.GetActiveScene().name);
            // A destroyed Unity object converts to false, so this checks the old logic was
            // destroyed by the reload.
            Assert.False(firstLogic);
            // The reloaded game reads the saved first-island exit and reaches the world map, not
            // the home scene.
            RunUntilScene(SceneNames.WorldMap);
            Assert.NotSame(firstLogic, UnitySharedLogic.Instance);
            Assert.True(UnitySharedLogic.Instance.CanSave);
            Assert.True(UnitySharedLogic.Instance.SharedLogic.Get<IslandObjectsModule>().IsFirstIslandExitted());
        }

        [Fact]
        public void ANotificationWaitsForTheHudAndShowsOnItsControllerOfItsType()
        {
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            // With the HUD hidden, the notifications below can only wait in the queue.
            SimpleUI.SimpleUI.Instance.Hide<HUDView>();

            HUDView.Notify("Axe broken");
            // The experience gain queues a second notification beside the text one.
            UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().AddExp(120);
            EngineLoop.Frame();
            Assert.Equal(2, Notifications.Queue.Count);

            SimpleUI.SimpleUI.Instance.Show<HUDView>();
            EngineLoop.Frame();
            var hud = SimpleUI.SimpleUI.Instance.Get<HUDView>().transform;
            // Passing true includes inactive children, so views that are not yet shown are found
            // too.
            var small = hud.Find("SmallNotifications").GetComponentsInChildren<NotificationView>(true);
            Assert.True(small[0].IsShowing);
            Assert.Equal("Axe broken", small[0].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
            Assert.True(hud.Find("BigNotifications").GetComponentInChildren<NotificationView>(true).IsShowing);
            Assert.Empty(Notifications.Queue);

            // Reloading the scene must hide the small notification that was showing.
            SceneLoader.Load(SceneNames.HomeScene);
            EngineLoop.Frame();
            Assert.False(small[0].IsShowing);
        }
    }
}
