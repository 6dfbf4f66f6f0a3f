/*
 * Runs a queue of one-time helper messages and keeps a record of which ones have already been
 * handled. On awake the singleton creates its event and analytics listeners, loads the message
 * configuration through a chain of fallbacks, and builds a fixed list of conditions and a fixed
 * list of actions. Each frame, Update finds the first condition that has not yet been handled and
 * is available, runs the action with the same message type, and records that type along with any
 * linked types. The record is stored as XML through SaveController's load and save events. Every
 * active-scene change makes sure the helper UI scene is loaded additively, and the UI controller
 * is looked up once that scene finishes loading.
 */
using System;
using System.Collections.Generic;
using GameUI.Helper;
using HelperSystem.Actions;
using HelperSystem.Conditions;
using HelperSystem.Data;
using GALMEZA.Patterns;
using GALMEZA.Patterns.Base;
using UnityEngine;
using UnityEngine.SceneManagement;
using HelperSystem.Actions.Fishing;
using HelperSystem.Analytic;
using HelperSystem.Containers;

namespace HelperSystem
{
    /// <summary>
    /// Condition/action pairs are matched by message type rather than by list position. A type in
    /// _showedMessages is never picked by Update again unless something removes it.
    /// </summary>
    public sealed class HelperController : SingletonMonoBehaviour<HelperController>
    {
        /// <summary>
        /// The leading slash works as the path separator, because this name is appended directly to
        /// persistentDataPath and streamingAssetsPath.
        /// </summary>
        private const string CONFIG_FILE_NAME = "/helperConfig.xml";
        /// <summary>
        /// Resources path with no file extension, used as the last fallback before an empty
        /// configuration.
        /// </summary>
        private const string CONFIG_RESOURCE_PATH = "Configurations/helperConfig";
        private const string CONFIG_PROGRESS_FILE_NAME = "/helperProgress.xml";

        /// <summary>
        /// Loaded additively; OnSceneLoadedHandler uses this name to recognise the load it is
        /// waiting for.
        /// </summary>
        private const string HELPER_SCENE_NAME = "Message Helper";
        /// <summary>
        /// Compared with ActiveSceneName, and also passed into almost every condition and into none
        /// of the actions.
        /// </summary>
        private const string GAME_SCENE_NAME = "GameScene";

        /// <summary>
        /// PlayerPrefs key that stores 1 or 0; with a default of 1, the helper counts as enabled
        /// until it is first switched off.
        /// </summary>
        private const string HELPER_STATE = "helper_state";

        /// <summary>
        /// Save key under which the XML of _showedMessages is written.
        /// </summary>
        private const string LOCAL_HELPER_PROGRESS = "helperLocalProgress";

        private List<AbstractHelperCondition> _conditions;
        private List<AbstractHelperAction> _actions;
        private List<HelperMessageData> _messageData;

        private HelperUIController _uiController;

        /// <summary>
        /// Message types already shown or otherwise marked done. Only presence matters, so a
        /// duplicate entry changes nothing except Count.
        /// </summary>
        private List<HelperMessageType> _showedMessages = new List<HelperMessageType>();

        /// <summary>
        /// Scratch fields that Update reuses each frame; they hold no state between frames that
        /// anything else reads.
        /// </summary>
        private AbstractHelperCondition _tempCondition;
        private AbstractHelperAction _tempAction;

        /// <summary>
        /// Raised by Update right after it runs an action for an available condition, with that
        /// condition's message type.
        /// </summary>
        public event Action<HelperMessageType> OnCompleteCondition;
        /// <summary>
        /// Raised only through RaiseOnCompleteAction, which is handed to every action's
        /// constructor; when it fires depends on each action.
        /// </summary>
        public event Action<HelperMessageType> OnCompleteAction;

        /// <summary>
        /// Kept in PlayerPrefs and not in the save slot, so the setting is shared by all saves.
        /// </summary>
        public bool IsHelperEnabled
        {
            get
            {
                return PlayerPrefs.GetInt(HELPER_STATE, 1) == 1;
            }
            private set
            {
                PlayerPrefs.SetInt(HELPER_STATE, !value ? 0 : 1);
            }
        }

        public HelperEventListener EventListener
        {
            get;
            private set;
        }

        /// <summary>
        /// Reports false until the helper scene has loaded and _uiController has been found.
        /// </summary>
        public bool IsShowing
        {
            get
            {
                if (_uiController == null)
                    return false;

                return _uiController.IsShowing;
            }
        }

        public HelperUIController UIController
        {
            get
            {
                return _uiController;
            }
        }

        public HelperAnalyticListener AnalyticListener
        {
            get;
            private set;
        }

        /// <summary>
        /// The listeners are created before any Update or LateUpdate can use them, and the lists
        /// are built here once for the singleton's lifetime.
        /// </summary>
        protected override void OnAwake()
        {
            EventListener = new HelperEventListener();
            AnalyticListener = new HelperAnalyticListener();

            LoadConfig();

            SetActions();
            SetConditions();
        }

        private void OnEnable()
        {
            // Captured here because activeSceneChanged fires only on later changes, not for the
            // scene already active.
            ActiveSceneName = SceneManager.GetActiveScene().name;
            SceneManager.activeSceneChanged += OnActiveSceneChanged;

            SaveController.onLoad += OnLoadHandler;
            SaveController.onSaveID += OnSaveHandler;
        }
        private void OnDisable()
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;

            SaveController.onLoad -= OnLoadHandler;
            SaveController.onSaveID -= OnSaveHandler;
        }

        /// <summary>
        /// Restores the record from the global save id; a missing or empty value gives an empty
        /// list. Then, if any of the four tutorial phases is missing, all four are appended, so
        /// after any load the tutorial counts as done. For example, a save holding only
        /// TutorialPhase1 ends up holding it twice.
        /// </summary>
        private void OnLoadHandler()
        {
            var ser = SaveController.GetKey<string>(LOCAL_HELPER_PROGRESS, SaveController.GlobalSaveId);
            if (string.IsNullOrEmpty(ser))
            {
                _showedMessages = new List<HelperMessageType>();
            }
            else
            {
                _showedMessages = XmlSerial.GetObjectFromXML<List<HelperMessageType>>(ser);
            }

            if (!IsTutorialComplete())
            {
                CompleteTutorial();
            }
        }
        /// <summary>
        /// A null record writes nothing. Otherwise the record is written under the id the event
        /// supplies, while loading always reads GlobalSaveId.
        /// </summary>
        private void OnSaveHandler(int id)
        {
            if (_showedMessages == null)
                return;
            string ser = XmlSerial.GetXML<List<HelperMessageType>>(_showedMessages);

            SaveController.instance.WriteKey(LOCAL_HELPER_PROGRESS, ser, id);
        }

        public bool IsTutorialCompleted
        {
            get;
            private set;
        }

        private void OnActiveSceneChanged(Scene from, Scene to)
        {
            // Reads the active scene again instead of using the 'to' argument.
            ActiveSceneName = SceneManager.GetActiveScene().name;

            var helperScene = SceneManager.GetSceneByName(HELPER_SCENE_NAME);

            // Runs on every scene change, so the helper scene is reloaded whenever a change leaves
            // it unloaded.
            if (!helperScene.isLoaded)
            {
                LoadHelperScene();
            }

            if (ActiveSceneName == GAME_SCENE_NAME)
            {
                if (PlayerStats.instance != null)
                {
                    // While the fishing tutorial is active, the two fishing types are dropped from
                    // the record so their messages can fire again. List.Remove drops only the
                    // first occurrence of each.
                    if (Singleton<Fishing.FishingSystem>.Instance.IsFishTutorualActive)
                    {
                        _showedMessages.Remove(HelperMessageType.FishingTap);
                        _showedMessages.Remove(HelperMessageType.FishingSwipe);
                    }
                }
            }
        }

        public string ActiveSceneName
        {
            get;
            private set;
        }

        /// <summary>
        /// Once the tutorial is complete and the helper is disabled, nothing runs. While the
        /// tutorial is incomplete, the disabled setting is ignored so tutorial messages still
        /// appear.
        /// </summary>
        private void Update()
        {
            IsTutorialCompleted = IsTutorialComplete();

            if (IsTutorialCompleted && !IsHelperEnabled)
                return;

            if (IsShowing)
            {
                return;
            }

            // Early exit that compares the number of entries only, not which types they are.
            if (_showedMessages.Count == _conditions.Count)
            {
                return;
            }

            // Conditions are checked in SetConditions order, so earlier entries take priority when
            // several are available in the same frame.
            for (int i = 0; i < _conditions.Count; i++)
            {
                _tempCondition = _conditions[i];

                if (IsComplete(_tempCondition.GetHelperMessageID()))
                {
                    continue;
                }

                // An available condition with no action of the same type falls through, and the
                // scan moves on to the next condition.
                if (_tempCondition.IsAvailable())
                {
                    _tempAction = null;

                    for (int j = 0; j != _actions.Count; j++)
                    {
                        AbstractHelperAction action = _actions[j];

                        if (action.GetHelperMessageID() == _tempCondition.GetHelperMessageID())
                        {
                            _tempAction = action;
                            _tempAction.Execute();

                            // The type is recorded as soon as Execute is called, before the action
                            // reports completion, so the condition cannot trigger again on the
                            // next frame.
                            _showedMessages.Add(_tempCondition.GetHelperMessageID());

                            CheckLinkedMessages(_tempCondition.GetHelperMessageID());
                            RaiseOnCompleteCondition(_tempCondition.GetHelperMessageID());

                            // Returning here means at most one message starts per frame.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The listener is pumped after every Update call for the frame has run.
        /// </summary>
        private void LateUpdate()
        {
            if (EventListener != null)
            {
                EventListener.UpdateLoop();
            }
        }

        /// <summary>
        /// Linear scan of the record; presence of the type is enough, whatever caused it to be
        /// added.
        /// </summary>
        public bool IsComplete(HelperMessageType messageType)
        {
            for (int i = 0; i < _showedMessages.Count; i++)
            {
                if (_showedMessages[i] == messageType)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Writes the PlayerPrefs flag straight away and then cleans the event listener.
        /// </summary>
        public void SetHelperState(bool isEnabled)
        {
            IsHelperEnabled = isEnabled;

            EventListener.Clean();
        }

        /// <summary>
        /// Clears the record in memory only; the empty list reaches the save on the next save
        /// event. Because the four phases are gone, IsTutorialComplete turns false and the tutorial
        /// conditions become eligible again until the next load re-adds them.
        /// </summary>
        public void CleanTutorial()
        {
            _showedMessages = new List<HelperMessageType>();

            EventListener.Clean();
        }

        /// <summary>
        /// True only when all four tutorial phases are present in the record.
        /// </summary>
        public bool IsTutorialComplete()
        {
            return IsComplete(HelperMessageType.TutorialPhase1)
                && IsComplete(HelperMessageType.TutorialPhase2)
                && IsComplete(HelperMessageType.TutorialPhase3)
                && IsComplete(HelperMessageType.TutorialPhase4);
        }

        /// <summary>
        /// Appends without checking, so phases already present end up duplicated.
        /// </summary>
        private void CompleteTutorial()
        {
            _showedMessages.Add(HelperMessageType.TutorialPhase1);
            _showedMessages.Add(HelperMessageType.TutorialPhase2);
            _showedMessages.Add(HelperMessageType.TutorialPhase3);
            _showedMessages.Add(HelperMessageType.TutorialPhase4);
        }

        private void CheckLinkedMessages(HelperMessageType message)
        {
            // A null result means the message has no links. Linked types that are not yet recorded
            // are added, so those messages are suppressed without being shown.
            List<HelperMessageType> linked = HelperLinkedMessages.GetLinkedMessages(message);

            if (linked != null)
            {
                for (int i = 0; i != linked.Count; i++)
                {
                    if (!IsComplete(linked[i]))
                    {
                        _showedMessages.Add(linked[i]);
                    }
                }
            }
        }

        [ContextMenu("Load scene")]
        private void LoadHelperScene()
        {
            Debug.Log("HELPER::SCENE LOADED");

            SceneManager.LoadScene(HELPER_SCENE_NAME, LoadSceneMode.Additive);
            // Subscribing after the call is still in time, because a scene loaded with
            // SceneManager.LoadScene finishes loading on a later frame.
            SceneManager.sceneLoaded += OnSceneLoadedHandler;
        }

        private void OnSceneLoadedHandler(Scene scene, LoadSceneMode mode)
        {
            // Other scenes loading do not unsubscribe the handler, so it keeps waiting for the
            // helper scene.
            if (scene.name != HELPER_SCENE_NAME)
            {
                return;
            }

            SceneManager.sceneLoaded -= OnSceneLoadedHandler;

            // Takes the first active HelperUIController found and hides its message, so the UI
            // starts hidden.
            _uiController = FindObjectOfType<HelperUIController>();
            _uiController.HideMessage();
        }

        /// <summary>
        /// Tries persistentDataPath first, then streamingAssetsPath, then the Resources asset, and
        /// falls back to an empty list. A later source is used only while _messageData is still
        /// null.
        /// </summary>
        private void LoadConfig()
        {
            string dataPath = Application.persistentDataPath + CONFIG_FILE_NAME;

            if (System.IO.File.Exists(dataPath))
            {
                _messageData = XmlSerial.ReadXml<List<HelperMessageData>>(dataPath);
            }

            if (_messageData == null)
            {
                dataPath = Application.streamingAssetsPath + CONFIG_FILE_NAME;

                if (System.IO.File.Exists(dataPath))
                {
                    _messageData = XmlSerial.ReadXml<List<HelperMessageData>>(dataPath);
                }
            }

            if (_messageData == null)
            {
                var resource = Resources.Load<TextAsset>(CONFIG_RESOURCE_PATH);
                if (resource != null)
                    _messageData = XmlSerial.GetObjectFromXML<List<HelperMessageData>>(resource.text);
            }

            if (_messageData == null)
            {
                _messageData = new List<HelperMessageData>();
            }


            string progressPath = Application.persistentDataPath + CONFIG_PROGRESS_FILE_NAME;

            // The count is 0 when every source was missing or returned null.
            Debug.Log("HELPER::DATA LOADED CNT:" + _messageData.Count);
        }

        /// <summary>
        /// Returns the first entry with a matching message type, or null when there is none,
        /// because List.Find returns the default value.
        /// </summary>
        public HelperMessageData GetConfiguration(HelperMessageType messageType)
        {
            HelperMessageData result = _messageData.Find((HelperMessageData data) =>
            {
                return data.GetHelperMessageID() == messageType;
            });

            return result;
        }

        private void RaiseOnCompleteCondition(HelperMessageType messageType)
        {
            // The null check avoids invoking the event when nothing is subscribed.
            if (OnCompleteCondition != null)
            {
                OnCompleteCondition.Invoke(messageType);
            }
        }

        private void RaiseOnCompleteAction(HelperMessageType messageType)
        {
            if (OnCompleteAction != null)
            {
                OnCompleteAction.Invoke(messageType);
            }
        }

        /// <summary>
        /// The order of this list is the priority order Update uses. The four tutorial phases come
        /// first, so they win over any other message available in the same frame.
        /// </summary>
        private void SetConditions()
        {
            List<AbstractHelperCondition> conditions = new List<AbstractHelperCondition>
            {
                new ConditionTutorialPhase1(),
                new ConditionTutorialPhase2(),
                new ConditionTutorialPhase3(),

                new ConditionBasic(HelperMessageType.TutorialPhase4, GAME_SCENE_NAME, HelperEventType.TutorialPhase4, false),

                new ConditionBasic(HelperMessageType.RunButton, GAME_SCENE_NAME, HelperEventType.Run),
                new ConditionBasic(HelperMessageType.CrouchButton, GAME_SCENE_NAME, HelperEventType.Crouch),

                new ConditionBasic(HelperMessageType.OpenInventory, GAME_SCENE_NAME, HelperEventType.OpenInventory),
                new ConditionBasic(HelperMessageType.OpenStore, GAME_SCENE_NAME, HelperEventType.OpenStore),
                new ConditionBasic(HelperMessageType.OpenBackpack, GAME_SCENE_NAME, HelperEventType.OpenBackpack),
                new ConditionBasic(HelperMessageType.OpenCraft, GAME_SCENE_NAME, HelperEventType.OpenCraft),

                new ConditionBasic(HelperMessageType.BedPicked, GAME_SCENE_NAME, HelperEventType.BedPicked),
                new ConditionBasic(HelperMessageType.WallPicked, GAME_SCENE_NAME, HelperEventType.WallPicked),
                new ConditionBasic(HelperMessageType.RoofPicked, GAME_SCENE_NAME, HelperEventType.RoofPicked),

                new ConditionBasic(HelperMessageType.PlayerLevelUp, GAME_SCENE_NAME, HelperEventType.PlayerLevelUp),
                new ConditionPlayerUnderwater(GAME_SCENE_NAME),

                new ConditionNoInterface(HelperMessageType.StatsLowFood, GAME_SCENE_NAME, HelperEventType.StatsLowFood),
                new ConditionNoInterface(HelperMessageType.StatsLowWarm, GAME_SCENE_NAME, HelperEventType.StatsLowWarm),
                new ConditionNoInterface(HelperMessageType.StatsLowWater, GAME_SCENE_NAME, HelperEventType.StatsLowWater),

                new ConditionBasic(HelperMessageType.InventoryOpenConstructions, GAME_SCENE_NAME, HelperEventType.InventoryOpenConstructions),
                new ConditionBasic(HelperMessageType.InventoryOpenEat, GAME_SCENE_NAME, HelperEventType.InventoryOpenEat),
                new ConditionBasic(HelperMessageType.InventoryOpenWeapons, GAME_SCENE_NAME, HelperEventType.InventoryOpenWeapons),

                new ConditionBasic(HelperMessageType.WorkbenchEatPlaced, GAME_SCENE_NAME, HelperEventType.WorkbenchEatPlaced),
                new ConditionBasic(HelperMessageType.WorkbenchSmithyPlaced, GAME_SCENE_NAME, HelperEventType.WorkbenchSmithyPlaced),
                new ConditionBasic(HelperMessageType.WorkbenchStonePlaced, GAME_SCENE_NAME, HelperEventType.WorkbenchStonePlaced),
                new ConditionBasic(HelperMessageType.WorkbenchWoodPlaced, GAME_SCENE_NAME, HelperEventType.WorkbenchWoodPlaced),

                new ConditionBasic(HelperMessageType.DetectResource, GAME_SCENE_NAME, HelperEventType.DetectResource),

                new ConditionNoInterface(HelperMessageType.EquipBow, GAME_SCENE_NAME, HelperEventType.EqupBow),
                new ConditionNoInterface(HelperMessageType.EquipFishingRod, GAME_SCENE_NAME, HelperEventType.EquipFishingRod),
                new ConditionNoInterface(HelperMessageType.EquipBucket, GAME_SCENE_NAME, HelperEventType.EquipBucket),
                new ConditionNoInterface(HelperMessageType.EquipMeleeWeapon, GAME_SCENE_NAME, HelperEventType.EquipMeleeWeapon),

                new ConditionBasic(HelperMessageType.FishingTap, GAME_SCENE_NAME, HelperEventType.FishingTap),
                new ConditionBasic(HelperMessageType.FishingSwipe, GAME_SCENE_NAME, HelperEventType.FishingSwipe),

                new ConditionBasic(HelperMessageType.CraftItemSelected, GAME_SCENE_NAME, HelperEventType.CraftItemSelected),
                new ConditionPlayerHasItemToEquip(GAME_SCENE_NAME),
            };

            _conditions = conditions;
        }

        /// <summary>
        /// The order here does not affect which action runs, because Update looks actions up by
        /// message type. If two actions shared a type, the earlier one would be used.
        /// </summary>
        private void SetActions()
        {
            List<AbstractHelperAction> actions = new List<AbstractHelperAction>
            {
				new ActionTutorialPhase1(RaiseOnCompleteAction),
                new ActionTutorialPhase2(RaiseOnCompleteAction),
                new ActionTutorialPhase3(RaiseOnCompleteAction),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.TutorialPhase4, false),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.RunButton),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CrouchButton),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenStore),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenInventory),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenBackpack),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.OpenCraft),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.BedPicked),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.RoofPicked),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WallPicked),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.PlayerLevelUp),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.PlayerUnderwater),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowFood),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowWarm),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.StatsLowWater),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenEat),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenWeapons),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.InventoryOpenConstructions),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchEatPlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchSmithyPlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchStonePlaced),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.WorkbenchWoodPlaced),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.DetectResource),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBow),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipFishingRod),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipBucket),
                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.EquipMeleeWeapon),

                new ActionFishingTap(RaiseOnCompleteAction),
                new ActionFishingSwipe(RaiseOnCompleteAction),

                new ActionBasic(RaiseOnCompleteAction, HelperMessageType.CraftItemSelected),
                new ActionPlayerHasItemToEquip(RaiseOnCompleteAction, HelperMessageType.HasItemToEquip),
            };

            _actions = actions;
        }
    }
}
