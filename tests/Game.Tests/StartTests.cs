using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            Notifications.Queue.Clear();
            typeof(SceneLoader).GetField("_sceneToLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            File.Delete(UnitySharedLogic.SavePath);
        }

        public void Dispose()
        {
            SceneManager.activeSceneChanged -= CreateRoots;
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            Notifications.Queue.Clear();
        }

        // What the Host does: the SceneLoader scene with its roots, spawn points and a camera on each island.
        private static void StartGame()
        {
            SceneManager.activeSceneChanged += CreateRoots;
            SceneManager.LoadScene(SceneNames.LoadingScene);
        }

        private static void CreateRoots(Scene previous, Scene loaded)
        {
            if (loaded.name == SceneNames.LoadingScene)
            {
                Placeholders.Create(typeof(SimpleUI.SimpleUI));
                Placeholders.Create(typeof(SceneLoader));
            }
            else if (loaded.name != SceneNames.WorldMap)
            {
                Placeholders.Create(null, "PlayerSpawn").tag = "PlayerSpawn";
                Placeholders.Create(null, "RaftSpawn").tag = "RaftSpawn";
                Placeholders.Create(typeof(Camera), "MainCamera").tag = "MainCamera";
            }
        }

        [Fact]
        public void ANewPlayerGoesFromTheLoadingSceneToHomeLocation()
        {
            StartGame();
            Assert.Equal(SceneNames.LoadingScene, SceneManager.GetActiveScene().name);

            RunUntilScene(SceneNames.HomeScene);

            Assert.True(UnitySharedLogic.Instance.IsInitialized, UnitySharedLogic.Instance.InfoStatus);
            UnitySharedLogic.Instance.Save();
            Assert.Equal(SceneNames.HomeScene, ReadSavedState<IslandObjectState>(typeof(IslandObjectsModule).FullName).CurrentIsland);
            Assert.True(SimpleUI.SimpleUI.Instance.Get<HUDView>().gameObject.activeSelf);
            Assert.True(NotificationsManager.HasInstance);
        }

        [Fact]
        public void APlayerWhoHasLeftTheFirstIslandStartsOnTheGlobalMap()
        {
            var logic = Placeholders.Create<UnitySharedLogic>();
            logic.SharedLogic.Get<IslandObjectsModule>().ExitIsland(SceneNames.HomeScene);
            logic.Save();
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();

            StartGame();
            RunUntilScene(SceneNames.WorldMap);

            Assert.Null(SimpleUI.SimpleUI.Instance.Get<HUDView>());
        }

        [Fact]
        public void ABadTokenAnswerAsksForAReloadThatStartsTheGameAnewFromTheSave()
        {
            StartGame();
            RunUntilScene(SceneNames.HomeScene);
            var firstLogic = UnitySharedLogic.Instance;
            firstLogic.SharedLogic.Get<IslandObjectsModule>().ExitIsland(SceneNames.HomeScene);
            firstLogic.Save();
            TokenManager.Token = "old-token";
            var errors = new List<ResponseStatus>();
            Networking.CommandProcessor.AddCallBack(7, data => { });
            Networking.CommandProcessor.AddErrorHandler(7, errors.Add);

            Networking.CommandProcessor.Process(new CmdResponse { Time = 7, Status = ResponseStatus.BadToken });

            Assert.Equal(new[] { ResponseStatus.BadToken }, errors);
            Assert.Equal(string.Empty, TokenManager.Token);
            Assert.False(firstLogic.CanSave);
            var dialog = UnityEngine.Object.FindObjectOfType<SimpleUI.YesNoDialog.YesNoDialog>();
            dialog.transform.Find("_yesButton").GetComponent<Button>().onClick.Invoke();

            Assert.Equal(SceneNames.LoadingScene, SceneManager.GetActiveScene().name);
            Assert.False(firstLogic);
            RunUntilScene(SceneNames.WorldMap);
            Assert.NotSame(firstLogic, UnitySharedLogic.Instance);
            Assert.True(UnitySharedLogic.Instance.CanSave);
            Assert.True(UnitySharedLogic.Instance.SharedLogic.Get<IslandObjectsModule>().IsFirstIslandExitted());
        }

        [Fact]
        public void ANotificationWaitsForAnOnScreenControllerOfItsType()
        {
            StartGame();
            RunUntilScene(SceneNames.HomeScene);
            var viewPrefab = Placeholders.Create(typeof(NotificationView));
            viewPrefab.SetActive(false);
            var hud = new GameObject("HudNotifications");
            hud.SetActive(false);
            hud.transform.SetParent(SimpleUI.SimpleUI.Instance.GetCanvas().transform, false);
            var controller = hud.AddComponent<SmallLogNotificationsController>();
            SetField(controller, "_notifType", NotifType.Small);
            SetField(controller, "_notificationSettings", new NotificationViewData { ShowTime = 0.2f, DelayTime = 1f, HideTime = 0.2f });
            SetField(controller, "_notificationsCacheCount", 2);
            SetField(controller, "_notificationViewPrefab", viewPrefab);
            SetField(controller, "_notificationContentRoot", hud.transform);

            HUDView.Notify("Axe broken");
            UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().AddExp(120);
            EngineLoop.Frame();
            Assert.Equal(2, Notifications.Queue.Count);

            hud.SetActive(true);
            EngineLoop.Frame();
            var views = hud.GetComponentsInChildren<NotificationView>();
            Assert.True(views[0].IsShowing);
            Assert.Equal("Axe broken", views[0].GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text);
            Assert.Equal(NotifType.Big, Assert.Single(Notifications.Queue).NotifType);

            SceneLoader.Load(SceneNames.HomeScene);
            EngineLoop.Frame();
            Assert.False(views[0].IsShowing);
        }

    }
}
