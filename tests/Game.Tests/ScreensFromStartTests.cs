using System;
using System.IO;
using System.Reflection;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Modules;
using Core;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;
using SimpleUI.Craft;
using UI;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    // The screens as a new player meets them: the game started as the host starts it, every layout from the project's prefab files.
    [Collection("Engine")]
    public class ScreensFromStartTests : IDisposable
    {
        private readonly SharedLogicCore _core;
        private readonly HUDView _hud;

        public ScreensFromStartTests()
        {
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            Notifications.Queue.Clear();
            typeof(SceneLoader).GetField("_sceneToLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            File.Delete(UnitySharedLogic.SavePath);
            Host.Program.Start();
            for (int frame = 0; frame < 60 && SceneManager.GetActiveScene().name != SceneNames.HomeScene; frame++)
            {
                EngineLoop.Frame();
            }
            Assert.Equal(SceneNames.HomeScene, SceneManager.GetActiveScene().name);
            _core = UnitySharedLogic.Instance.SharedLogic;
            _hud = SimpleUI.SimpleUI.Instance.Get<HUDView>();
            EngineLoop.Frame();
        }

        public void Dispose()
        {
            SceneManager.activeSceneChanged -= Host.Program.CreateRoots;
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            Notifications.Queue.Clear();
        }

        private static T Screen<T>() where T : Component
        {
            return SimpleUI.SimpleUI.Instance.Get<T>();
        }

        private void TapHud(string buttonName)
        {
            TapChild(_hud, buttonName);
            EngineLoop.Frame();
        }

        [Fact]
        public void TheCraftScreenCraftsAnAxeFromHeldWoodAndStoneIntoThePlayersHands()
        {
            var inventory = _core.Get<PlayerInventoryModule>();
            var craft = _core.Get<CraftModule>();
            TapHud("CraftButton");
            var view = Screen<CraftView>();
            Assert.True(view.gameObject.activeInHierarchy);
            var craftButton = view.GetRectOfCraftButton().GetComponent<Button>();

            view.NotifyOnSelect("axe_stone");
            craftButton.onClick.Invoke();
            Assert.Null(craft.GetState().ActiveProcess);

            inventory.Add("wood", 3);
            inventory.Add("stone", 2);
            craftButton.onClick.Invoke();
            Assert.Equal("axe_stone", craft.GetState().ActiveProcess.ResultId);
            RunFrames(600);

            Assert.Null(craft.GetState().ActiveProcess);
            Assert.Equal(0, inventory.Count("wood"));
            Assert.Equal(1, inventory.Count("axe_stone"));
        }
    }
}
