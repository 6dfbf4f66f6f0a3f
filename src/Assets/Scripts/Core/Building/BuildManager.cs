/*
 * Lets the player choose a build piece from a UI list, hold a preview of it and place it for a
 * resource cost. Start reads the level-1 BuildItem definitions, clones one list row per item
 * (Column is skipped) and wires each row's toggle to a Get* handler and a click sound. A handler
 * stores the chosen BuildType and calls GetBuild, which refreshes the cost and starts a coroutine
 * that loads a prefab from "Builds/" into _actualObject one frame later, or destroys it when the
 * toggle turns off. While a preview exists, Update waits for the Build button, checks stability
 * and inventory, places the piece, spends the resources and starts a new preview of the same type.
 */
using System.Collections;
using System.Collections.Generic;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using CustomInput;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Building
{
    public class BuildManager : MonoBehaviour
    {
        /// <summary>
        /// Template row; each clone is created under the template's parent and activated.
        /// </summary>
        [SerializeField] private GameObject _buildUnitWindow;

        /// <summary>
        /// Filled once in Start with only the items whose Level is 1; SetActualRes searches this
        /// list.
        /// </summary>
        private List<BuildItem> _buildItemsWithLevel1;

        /// <summary>
        /// Last type picked by a toggle handler; it selects both the prefab name and the cost.
        /// </summary>
        private BuildType _buildType;

        /// <summary>
        /// The preview being held. It is set to null after a successful placement, so the placed
        /// object is no longer destroyed by DestroyActual.
        /// </summary>
        private GameObject _actualObject;

        /// <summary>
        /// Resource id mapped to required count, taken from the matching BuildItem.
        /// </summary>
        private Dictionary<string, int> _actualResources;
        private BuildItem _actualBuildItem;

        /// <summary>
        /// Linear scan with no break, so if two level-1 items share a type the last one wins; if
        /// none matches, the previous cost and item are kept.
        /// </summary>
        public void SetActualRes()
        {
            for (int i = 0; i < _buildItemsWithLevel1.Count; i++)
            {
                if (_buildType == _buildItemsWithLevel1[i].BuildType)
                {
                    _actualResources = _buildItemsWithLevel1[i].Resources;
                    _actualBuildItem = _buildItemsWithLevel1[i];
                }
            }
        }

        private void Start()
        {
            var buildItems = Definitions.GetAll<BuildItem>();

            _buildItemsWithLevel1 = new List<BuildItem>();

            for (int i = 0; i < buildItems.Count; i++)
            {
                if (buildItems[i].Level == 1)
                    _buildItemsWithLevel1.Add(buildItems[i]);
            }

            for (int i = 0; i < _buildItemsWithLevel1.Count; i++)
            {
                if (_buildItemsWithLevel1[i].BuildType == BuildType.Column) //колонну временно скрыли
                    continue;

                // Each clone is a sibling of the template.
                var listItem = Instantiate(_buildUnitWindow, _buildUnitWindow.transform.parent);
                listItem.SetActive(true);

                var buildItemUI = listItem.GetComponent<BuildUnitUI>();

                buildItemUI.Init(_buildItemsWithLevel1[i].LoadIcon(), _buildItemsWithLevel1[i].Resources);

                // There is no default branch, so a type not listed here gets only the sound
                // listener below.
                switch (_buildItemsWithLevel1[i].BuildType)
                {
                    case BuildType.Found:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetFound);
                        break;
                    case BuildType.Wall:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetWall);
                        break;
                    case BuildType.Window:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetWindow);
                        break;
                    case BuildType.Door:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetDoor);
                        break;
                    case BuildType.Column:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetColumn);
                        break;
                    case BuildType.Stair:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetStair);
                        break;
                    case BuildType.HalfWall:
                        buildItemUI.GetToggle().onValueChanged.AddListener(GetHalfWall);
                        break;
                }

                // Added to every row, so both turning on and turning off play the click.
                buildItemUI.GetToggle().onValueChanged.AddListener(value => { PlayGUISound(); });
            }
        }

        [ContextMenu("RemoveAll")]
        public void RemoveAll()
        {
            DestroyActual();
        }

        /// <summary>
        /// Each Get* handler records its type before GetBuild, because GetBuild and SetActualRes
        /// read _buildType rather than a parameter.
        /// </summary>
        public void GetFound(bool state)
        {
            _buildType = BuildType.Found;
            GetBuild(state);
        }

        public void GetWall(bool state)
        {
            _buildType = BuildType.Wall;
            GetBuild(state);
        }

        public void GetWindow(bool state)
        {
            _buildType = BuildType.Window;
            GetBuild(state);
        }

        public void GetDoor(bool state)
        {
            _buildType = BuildType.Door;
            GetBuild(state);
        }

        public void GetStair(bool state)
        {
            _buildType = BuildType.Stair;
            GetBuild(state);
        }

        public void GetColumn(bool state)
        {
            _buildType = BuildType.Column;
            GetBuild(state);
        }

        public void GetHalfWall(bool state)
        {
            _buildType = BuildType.HalfWall;
            GetBuild(state);
        }

        public void GetBuild(bool state)
        {
            // The cost is refreshed before the switch, so Update charges for the type just chosen.
            SetActualRes();
            switch (_buildType)
            {
                // None does nothing and leaves any current preview in place.
                case BuildType.None:
                    break;
                case BuildType.Found:
                    // The name is later prefixed with "Builds/" by InstantiateObject.
                    StartCoroutine(GetAfterFrame(state, "FoundWoodNew"));
                    break;
                case BuildType.Wall:
                    StartCoroutine(GetAfterFrame(state, "WallWoodNew"));
                    break;
                case BuildType.Window:
                    StartCoroutine(GetAfterFrame(state, "WindowWoodNew"));
                    break;
                case BuildType.Door:
                    StartCoroutine(GetAfterFrame(state, "DoorWoodNew"));
                    break;
                case BuildType.Column:
                    StartCoroutine(GetAfterFrame(state, "ColumnWoodNew"));
                    break;
                case BuildType.Stair:
                    StartCoroutine(GetAfterFrame(state, "StairWoodNew"));
                    break;
                case BuildType.HalfWall:
                    StartCoroutine(GetAfterFrame(state, "HalfWallWoodNew"));
                    break;
            }
        }

        /// <summary>
        /// Turning on waits one frame; turning off destroys at once. When one toggle turns off and
        /// another turns on in the same frame, the off event removes the old preview and the new
        /// one is created afterwards, so the off event cannot destroy the new preview.
        /// </summary>
        public IEnumerator GetAfterFrame(bool state, string name)
        {
            if (state)
            {
                yield return null;
                InstantiateObject(name);
            }
            else
            {
                DestroyActual();
            }
        }

        private void OnEnable()
        {
            SetStartBuild();
        }

        /// <summary>
        /// Replays onValueChanged(true) for toggles that are already on, so the selected piece's
        /// preview comes back when the component is enabled again.
        /// </summary>
        public void SetStartBuild()
        {
            if (!enabled)
                return;

            if (!gameObject.activeSelf)
                return;

            // Inactive toggles are not returned, so hidden rows are not replayed.
            Toggle[] toggles = GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                    toggles[i].onValueChanged.Invoke(true);
            }
        }

        private void OnDisable()
        {
            DestroyActual();
        }

        /// <summary>
        /// Either saver may be missing from the scene; each one present saves on its own.
        /// </summary>
        public static void SaveBuilds()
        {
            BuildSaver saver = FindObjectOfType<BuildSaver>();

            if (saver != null)
                saver.Save();
            
            FurnSaver furnSaver = FindObjectOfType<FurnSaver>();

            if (furnSaver != null)
                furnSaver.Save();
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame. The field is not cleared, but Unity's null
        /// comparison reports the destroyed object as null afterwards.
        /// </summary>
        private void DestroyActual()
        {
            if (_actualObject != null)
                Destroy(_actualObject);
        }

        public void InstantiateObject(string path)
        {
            // If the prefab is missing, the method returns early and the current preview stays.
            var obj = Resources.Load<GameObject>("Builds/" + path);

            if (obj == null)
                return;

            DestroyActual();

            _actualObject = Instantiate(obj);
        }

        private void Update()
        {
            // Placement input is ignored until a preview exists.
            if (_actualObject == null)
                return;

            // Placement happens on release of the "Build" button, so a held button places at most
            // one piece.
            if (CustomButton.AllButtons1["Build"].GetButtonUp())
            {
                BuildUnit build = _actualObject.GetComponent<BuildUnit>();

                // A piece whose stability is at or below its unit's minimum is refused. With a
                // minimum of 15, a stability of 15 is rejected and 15.5 is accepted.
                if (build.GetStability() <= build.GetStabilityUnit().GetMinStability())
                    return;

                // Every cost is checked before anything is spent, so one missing resource cancels
                // the whole placement and shows the notice once.
                foreach (var resource in _actualResources)
                {
                    if (SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<PlayerInventoryModule>()
                        .Count(resource.Key) >= resource.Value)
                        continue;
						
                    HUDView.Notify(GameLocalization.Localize("buildingUI_NotEnought"), null);
                    return;
                }

                build.Build();
                // The save is deferred, so it runs after the resource removal below and the
                // reparenting in this frame.
                SaveAfterFrame();
                AnalManager.OnBuild(_actualBuildItem.Id, SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
                SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.Build, _actualBuildItem.Id, 1);
                foreach (var resource in _actualResources)
                {
                    SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<PlayerInventoryModule>()
                        .Remove(resource.Key, resource.Value);
                }

                // The piece is attached to the support found by its stability unit. If none was
                // found, the parent is null and the piece goes to the scene root.
                _actualObject.transform.SetParent(build.GetStabilityUnit().GetParent());
                _actualObject = null;

                // A fresh preview of the same type appears a frame later, which allows repeated
                // placement without touching the toggle.
                GetBuild(true);
            }
        }

        public static void SaveAfterFrame()
        {
            // The coroutine runs on the shared singleton, so the save still happens if this
            // manager is disabled before it finishes.
            SingletonMonoBehaviour<UnitySharedLogic>.Instance.StartCoroutine(SaveBuildAfterFrame());
        }

        public static IEnumerator SaveBuildAfterFrame()
        {
            // Two frames pass before saving.
            yield return null;
            yield return null;
            SaveBuilds();
        }

        private void PlayGUISound()
        {
            MasterAudio.PlaySound("GUI (1)");
        }
    }
}
