using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ConcreteSharedLogic.src;
using SharedLogic;
using SharedLogic.Core;
using SharedLogic.Extensions;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // The set-up the tests share: starting the game's logic, inspector wiring, taps and the save file.
    internal static class TestGame
    {
        // Starts the game's logic on a new engine loop, reading the save left in persistentDataPath.
        public static UnitySharedLogic Start()
        {
            // A fresh loop, so frames from an earlier start do not run against this logic.
            EngineLoop.Reset();
            var logic = Placeholders.Create<UnitySharedLogic>();
            Assert.True(logic.IsInitialized, logic.InfoStatus);
            // The new logic must also be the singleton that the rest of the game reads.
            Assert.Same(logic, UnitySharedLogic.Instance);
            return logic;
        }

        // Starts the game's logic as a new player's.
        public static UnitySharedLogic StartFresh()
        {
            var logic = Start();
            // The save is deleted after the logic has started.
            logic.DeleteSave();
            return logic;
        }

        // A new player's game with the screens' manager, as the island scenes have it.
        public static SharedLogicCore StartFreshWithScreens()
        {
            var logic = StartFresh();
            Placeholders.Create<SimpleUI.SimpleUI>();
            return logic.SharedLogic;
        }

        // Starts the game as the host does, from the loading scene, reading the save left in persistentDataPath.
        public static void StartHost()
        {
            // Stopping first lets a test start the host twice, as StartTutorialAt does.
            StopHost();
            Host.Program.Start();
        }

        // Ends the game the host started: its scenes, singletons and queued notifications.
        public static void StopHost()
        {
            // Removing a handler that was never added does nothing, so this also works when no
            // host ran.
            SceneManager.activeSceneChanged -= Host.Program.CreateRoots;
            if (UnitySharedLogic.HasInstance)
            {
                // The game's own full reset: the next start chooses its first scene from the save again.
                Core.SceneLoader.FullReload();
            }
            // These resets run whether or not an instance existed.
            EngineLoop.Reset();
            SingletonMonoBehaviours.DestroyAll();
            Notifications.Queue.Clear();
        }

        // A new player's game as the host starts it, run to the first island with its HUD.
        public static SharedLogicCore StartNewPlayerOnHomeIsland()
        {
            StopHost();
            File.Delete(UnitySharedLogic.SavePath);
            StartHost();
            RunUntilScene(SceneNames.HomeScene);
            EngineLoop.Frame();
            return UnitySharedLogic.Instance.SharedLogic;
        }

        public static void RunUntilScene(string sceneName)
        {
            // Runs at most 60 frames, or none if the scene is already active. The assert then
            // reports the scene actually reached.
            for (int frame = 0; frame < 60 && SceneManager.GetActiveScene().name != sceneName; frame++)
            {
                EngineLoop.Frame();
            }
            Assert.Equal(sceneName, SceneManager.GetActiveScene().name);
        }

        // Runs the player loop for that many frames, or until the game quits.
        public static void RunFrames(int frames)
        {
            // Stops early once the game asks to quit, so the count is an upper bound.
            for (int i = 0; i < frames && !EngineLoop.QuitRequested; i++)
            {
                EngineLoop.Frame();
            }
        }

        /// <summary>
        /// Reads instance fields of any visibility, including those declared by a base class.
        /// </summary>
        public static T GetField<T>(object owner, string name)
        {
            return (T)FieldOf(owner, name).GetValue(owner);
        }

        // Taps the button on the child of that name.
        public static void TapChild(Component parent, string buttonName)
        {
            parent.transform.Find(buttonName).GetComponent<Button>().onClick.Invoke();
        }

        public static List<T> Collect<T>(SharedLogicCore core)
        {
            var events = new List<T>();
            // The list fills as events are published, so callers read it after acting.
            core.EventManager.SubscribeTo<T>(events.Add);
            return events;
        }

        public static void WriteSave(ConcurrentDictionary<int, byte[]> states)
        {
            // The dictionary goes into the save as given. Its keys are hashes of module type
            // names.
            File.WriteAllBytes(UnitySharedLogic.SavePath, Serializer.Serialize(new SaveData { _savedSates = states }));
        }

        public static T ReadSavedState<T>(string moduleTypeName)
        {
            var save = Serializer.Deserialize<SaveData>(File.ReadAllBytes(UnitySharedLogic.SavePath));
            // Only the full type name passed in selects the module's entry. A name with no entry
            // fails the dictionary lookup.
            return Serializer.Deserialize<T>(save._savedSates[moduleTypeName.ComputeHash()]);
        }

        // Saves the running state, changes one module's saved state as time passing would, and writes it back.
        public static void ChangeSavedState<TModule, TState>(Action<TState> change)
        {
            // Saves first so the file holds the running state. The running logic keeps its own
            // state, so only a later Start sees the change.
            UnitySharedLogic.Instance.Save();
            var save = Serializer.Deserialize<SaveData>(File.ReadAllBytes(UnitySharedLogic.SavePath));
            var key = typeof(TModule).ComputeHash();
            var state = Serializer.Deserialize<TState>(save._savedSates[key]);
            change(state);
            save._savedSates[key] = Serializer.Serialize(state);
            File.WriteAllBytes(UnitySharedLogic.SavePath, Serializer.Serialize(save));
        }

        // Changes a running module's state as time passing would.
        public static void ChangeState<TState>(object module, Action<TState> change)
        {
            // A module that is not an IModule fails this cast.
            var stateful = (IModule)module;
            var state = Serializer.Deserialize<TState>(stateful.GetState());
            change(state);
            // The change is made to a deserialized copy and is kept only through this SetState.
            stateful.SetState(Serializer.Serialize(state));
        }

        private static FieldInfo FieldOf(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    return info;
                }
            }

            // Thrown with the field's name when no type in the chain declares it.
            throw new ArgumentException(name);
        }
    }
}
