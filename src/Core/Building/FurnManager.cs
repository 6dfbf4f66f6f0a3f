/*
 * Runs the furniture placement panel. Start clones a template entry for every furniture definition
 * and wires its toggle to spawn a preview from Resources. Each frame Update refreshes counts from
 * the player inventory and, on the Build button, checks the craft limit, placement and stock
 * before building the preview, taking one item from the inventory and scheduling a save.
 * _actualObject holds the current preview: it is destroyed when the panel is disabled or a new one
 * spawns, and let go without destroying once built.
 */
using UI.PlayerControls;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Core.Building;

namespace Core.Building
{
    public class FurnManager : MonoBehaviour
    {
        [SerializeField] private GameObject _furnUnitWindow;
        [SerializeField] private GameObject _rotateButton;
        [SerializeField] private TextMeshProUGUI _aboutBuildingLimits;
        [SerializeField] private GameObject _aboutLimitsObject;

        private GameObject _actualObject;
        private SimpleUI.FurnUnitUI[] _furnUnits;
        private SharedLogic.ConcreteSharedLogic.src.Items.FurnituresItems _actualItem;

        private List<SharedLogic.ConcreteSharedLogic.src.Items.FurnituresItems> _furnItems;
        private TextMeshProUGUI _textMeshPro;
        private FurnitureModule _furnitureModule;

        private void OnEnable()
        {
            // Fires again for toggles still on, so the preview comes back when the panel is shown
            // again.
            SetStartBuild();
            _rotateButton.SetActive(true);
        }

        private void OnDisable()
        {
            DestroyActual();
            _rotateButton.SetActive(false);
        }

        void Start()
        {
            _textMeshPro = GetComponentInChildren<TextMeshProUGUI>(true);
            _furnItems = Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.FurnituresItems>();
            _furnUnits = new SimpleUI.FurnUnitUI[_furnItems.Count];
            for (int i = 0; i < _furnItems.Count; i++)
            {
                // Clones are made under the template's parent, so the entries sit beside the
                // template in the same list.
                var unit = Instantiate(_furnUnitWindow, _furnUnitWindow.transform.parent, false);
                unit.SetActive(true);
                var comp = unit.GetComponent<SimpleUI.FurnUnitUI>();
                comp.Init(_furnItems[i].LoadIcon());
                comp.GetToggle().onValueChanged.RemoveAllListeners();
                // path is a new local each time round the loop, so each lambda captures its own
                // id.
                string path = _furnItems[i].Id;
                comp.GetToggle().onValueChanged.AddListener((bool b) => GetFurniture(b, path));
                comp.GetToggle().onValueChanged.AddListener((bool b) => PlayGUISound());
                comp.SetID(path);
                _furnUnits[i] = comp;
            }

            _aboutLimitsObject.SetActive(false);
            // Sets first visibility: entries with none in the inventory are hidden.
            SetArray();
            _furnitureModule = UnitySharedLogic.Instance.SharedLogic.Get<FurnitureModule>();
        }

        [ContextMenu("SetArray")]
        void SetArray()
        {
            for (int i = 0; i < _furnUnits.Length; i++)
            {
                var count = UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count(_furnUnits[i].GetID());
                _furnUnits[i].gameObject.SetActive(count > 0);
            }
        }

        public void GetFurniture(bool state, string id)
        {
            if (state)
            {
                InstantiateObject(id);
                // _actualItem is set even when no prefab was found, since InstantiateObject
                // returns quietly in that case.
                _actualItem = Definitions.Get<SharedLogic.ConcreteSharedLogic.src.Items.FurnituresItems>(id);
            }
            else
            {
                RemoveAll();
            }
        }

        [ContextMenu("RemoveAll")]
        public void RemoveAll()
        {
            DestroyActual();
        }

        void DestroyActual()
        {
            if (_actualObject != null)
            {
                Destroy(_actualObject);
                _aboutLimitsObject.SetActive(false);
            }
        }

        public void InstantiateObject(string path)
        {
            // Prefabs are looked up by id under a Furnitures folder of Resources; a missing one
            // leaves the current preview untouched.
            GameObject unit = Resources.Load<GameObject>("Furnitures/" + path);
            if (unit == null)
            {
                return;
            }

            DestroyActual();
            _actualObject = Instantiate(unit);
            var comp = _actualObject.GetComponentInChildren<FurnUnit>(true);
            comp.enabled = true;
            comp.SetID(path);
            // The first BoxCollider found in the preview is turned off while it is being placed.
            _actualObject.GetComponentInChildren<BoxCollider>(true).enabled = false;
            SetTextInformation(comp);
        }

        public void SetStartBuild()
        {
            // Skipped when the panel is inactive; GetComponentsInChildren without true also finds
            // only active toggles.
            if (!enabled) return;
            if (!gameObject.activeSelf) return;
            Toggle[] toggles = GetComponentsInChildren<Toggle>();
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                {
                    toggles[i].onValueChanged.Invoke(true);
                }
            }
        }
        

        private void Update()
        {
            bool empt = true;
            for (int i = 0; i < _furnUnits.Length; i++)
            {
                var count = UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count(_furnUnits[i].GetID());
                var didFound = count >= 1;
                // Entries are shown only while at least one item is owned, and their counts are
                // refreshed every frame.
                _furnUnits[i].SetActive(didFound);
                _furnUnits[i].SetCount(count);
                if (didFound)
                {
                    empt = false;
                }
            }

            // Shows a no-furniture message when every entry has a count of 0, and clears it
            // otherwise.
            if (empt) _textMeshPro.text = GameLocalization.Localize("buildingUI_noFurnInInventory");
            else _textMeshPro.text = string.Empty;
            if (_actualObject == null) return;
            if (CustomInput.CustomButton.AllButtons1["Build"].GetButtonUp())
            {
                var comp = _actualObject.GetComponent<FurnUnit>();
                // The number already placed comes from the furniture module, keyed by the unit's
                // byte id.
                int buildingCounts = _furnitureModule.GetContainersCount(comp.GetFurnIDByte());
                int countLimit =
                    Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.CraftRecipe>()
                        .Find(x => x.ProductId == comp.GetID()).Limit;
                // A limit of -1 means no limit; with a limit of 3 and 3 already placed, a notice
                // is shown and nothing is built.
                if (countLimit != -1 && buildingCounts >= countLimit)
                {
                    global::UI.PlayerControls.HUDView.Notify(GameLocalization.Localize("BuildingUI_LimitReached"), null);
                    return;
                }
                if(!comp.GetCorrect()) return;
                if (UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Count(comp.GetID()) < 1) return;
                var buildId = _actualItem;
                comp.Build(buildId);
                UnitySharedLogic.Instance.SharedLogic.Get<SharedLogic.ConcreteSharedLogic.src.Modules.StatisticModule>()
                    .StoreStatitic(SharedLogic.ConcreteSharedLogic.src.Modules.ActionType.Build, comp.GetID(), 1);
                comp.enabled = false;
                _aboutLimitsObject.SetActive(false);
                UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>().Remove(comp.GetID(), 1);
                // Clearing the reference first keeps the built object alive: turning the toggles
                // off below calls RemoveAll, which then finds nothing to destroy.
                _actualObject = null;
                Toggle[] toggles = GetComponentsInChildren<Toggle>();
                for (int i = 0; i < toggles.Length; i++)
                {
                    if (toggles[i].isOn)
                    {
                        toggles[i].isOn = false;
                    }
                }

                // BuildManager.SaveBuilds runs two frames after the build, not in this frame.
                StartCoroutine(SaveBuildAfterFrame());
            }
        }

        private void SetTextInformation(FurnUnit actualBuilding)
        {
            int tier =
                Definitions.Get<SharedLogic.ConcreteSharedLogic.src.Items.FurnituresItems>(actualBuilding.GetID()).Floor;
            string newText = string.Empty;
            string message = "building_count_limit";
            int buildingCounts = _furnitureModule.GetContainersCount(actualBuilding.GetFurnIDByte());
            int countLimit =
                Definitions.GetAll<SharedLogic.ConcreteSharedLogic.src.Items.CraftRecipe>()
                    .Find(x => x.ProductId == actualBuilding.GetID()).Limit;
            Debug.Log(tier + "   " + countLimit);
            if (countLimit == -1)
            {
                _aboutLimitsObject.SetActive(false);
            }
            else
            {
                _aboutLimitsObject.SetActive(true);
                
            }

            // The tier comes from the item's Floor, so Floor 2 gives the key
            // canBuild_on_tier2_floor.
            newText = string.Format("canBuild_on_tier{0}_floor", tier);
            _aboutBuildingLimits.text = $"{GameLocalization.Localize(newText)}";
            if (countLimit == -1) return;
            string baseMessage = GameLocalization.Localize(message);
            // The limit message gets the limit as {0} and the current count as {1}, and is added
            // only when a limit exists.
            _aboutBuildingLimits.text += $"\n{string.Format(baseMessage, countLimit, buildingCounts)}";
        }

        System.Collections.IEnumerator SaveBuildAfterFrame()
        {
            yield return null;
            yield return null;
            BuildManager.SaveBuilds();
        }

        void PlayGUISound()
        {
            MasterAudio.PlaySound("GUI (1)");
        }
    }
}
