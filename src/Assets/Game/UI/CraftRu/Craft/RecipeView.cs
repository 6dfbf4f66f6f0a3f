/*
 * Shows one craft recipe: the product, an ingredient list with owned and needed counts, and one of
 * five button states. _actualModel prefers the recipe of the module's active craft over the one
 * passed to SetModel, so while a craft runs this view shows that craft's recipe. Module events
 * (storage change, recipe opened, craft complete, reset) and button clicks all lead to Draw, which
 * does nothing while the view is inactive; OnEnable redraws to catch up. In the CraftLaunched
 * state RunCraftDelay animates a slider toward the craft's end time and calls CompleteCraft when
 * it finishes.
 */
using System;
using System.Collections.Generic;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using DarkTonic.MasterAudio;
using DG.Tweening;
using JM.LinqFaster;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.SharedLogic.src.Core;
using TMPro;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Craft
{
    public class RecipeView : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _titleLabel;
        [SerializeField] private TextMeshProUGUI _descriptionLabel;
        [SerializeField] private Image _productImage;
        [SerializeField] private RecipeElement[] _recipeElements;
        [SerializeField] private Button _craftButton;
        [SerializeField] private Sprite _buttonEnabledSprite;
        [SerializeField] private Sprite _buttonDisabledSprite;
        [SerializeField] private GameObject _restrictedByLevelPanel;
        [SerializeField] private TextMeshProUGUI _restrictedLabel;
        [SerializeField] private Button _openButton;
        [SerializeField] private TextMeshProUGUI _openButtonLabel;
        [SerializeField] private NotificationViewData _inventoryFullNotifData;
        [SerializeField] private NotificationView _notif;
        [SerializeField] private Slider _craftSlider;
        
        /// <summary>
        /// Recipe set by SetModel; until then _actualModel can be null and Draw exits early.
        /// </summary>
        private CraftRecipe _model;
        private PlayerInventoryModule _inventoryModule;
        private CraftModule _craftModule;
        private ExperienceModule _experienceModule;
        private SkillpointsModule _skillpointsModule;
        /// <summary>
        /// Running slider tween; being non-null stops repeated Draw calls during one craft from
        /// starting a second tween.
        /// </summary>
        private Tween _craftDelay;

        /// <summary>
        /// Recomputed on every read: while a craft is active, the recipe whose ProductId matches
        /// its ResultId wins over _model, even if this view was given a different recipe.
        /// </summary>
        private CraftRecipe _actualModel =>
            _craftModule.GetStateUnsafe().ActiveProcess is var activeProcess && activeProcess != null
                ? Definitions.GetAll<CraftRecipe>()
                    .Find(r => r.ProductId == activeProcess.ResultId)
                : _model;

        public RectTransform GetCraftButtonRect()
        {
            return _craftButton.GetComponent<RectTransform>();
        }

        private bool _hasActualModel => _actualModel != null;

        private void Awake()
        {
            _inventoryModule = UnitySharedLogic.Instance.SharedLogic.Get<PlayerInventoryModule>();
            _craftModule = UnitySharedLogic.Instance.SharedLogic.Get<CraftModule>();
            _experienceModule = UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>();
            _skillpointsModule = UnitySharedLogic.Instance.SharedLogic.Get<SkillpointsModule>();
            // Subscriptions made here are removed only in OnDestroy, so events still arrive while
            // the view is disabled; Draw's activeInHierarchy check turns those into no-ops.
            BindEvents();
            _craftButton.onClick.AddListener(() =>
            {
                Craft();
                MasterAudio.PlaySound("GUI (1)");
            });
            _openButton.onClick.AddListener(() =>
            {
                Open();
                MasterAudio.PlaySound("GUI (1)");
            });
        }

        private void OnEnable()
        {
            // Catches up on any events ignored while the view was inactive.
            if (_hasActualModel)
            {
                Draw();   
            }
        }

        private void BindEvents()
        {
            _inventoryModule.OnStorageChange += OnStorageChanged;
            _craftModule.OnOpenRecipe += OnOpenRecipe;
            _craftModule.OnCompleteCraft += OnCompleteCraft;
            _craftModule.OnReset += OnResetCraft;
        }

        private void OnDestroy()
        {
            _inventoryModule.OnStorageChange -= OnStorageChanged;
            _craftModule.OnOpenRecipe -= OnOpenRecipe;
            _craftModule.OnCompleteCraft -= OnCompleteCraft;
            _craftModule.OnReset -= OnResetCraft;
        }

        private void OnStorageChanged()
        {
            Draw();
        }

        private void OnOpenRecipe(string recipeId)
        {
            // Redraws only when the opened recipe is the one displayed; the id passed by the event
            // is compared with the product id.
            if (_actualModel == null || _actualModel.ProductId != recipeId)
            {
                return;
            }
            Draw();
        }
        
        private void OnResetCraft()
        {
            Draw();
        }

        private void OnCompleteCraft()
        {
            MasterAudio.PlaySound("Craft_Stuk_stuk");
            // Each completion is reported with a count of 1.
            AnalManager.OnCraft(_actualModel.ProductId, 1, UnitySharedLogic.Instance.SharedLogic.Get<ExperienceModule>().GetLvl(), SceneNames.CurrentScene);
            Draw();
        }

        private void Craft()
        {
            // Inventory space is checked before resources, so a full inventory shows that message
            // even when ingredients are also short.
            if (!_craftModule.CanPlaceInInventory(_actualModel))
            {
                SetInventoryFullNotification();
                return;
            }
            if (!_craftModule.ResourcesAvailable(_actualModel))
            {
                SetNotEnoughResourcesNotification();
                return;
            }
            _craftModule.Craft(_actualModel.ProductId);
            // Redraws so the view reflects the craft that was just started.
            Draw();
        }

        private void RunCraftDelay()
        {
            if (_craftDelay != null)
            {
                return;
            }

            CraftState ownedCrafts = _craftModule.GetState();
            ActiveCraft activeProcess = ownedCrafts.ActiveProcess;
            long timestamp = SharedTime.GetTimestamp();
            double timeRemain = TimeSpan.FromMilliseconds(activeProcess.EndTimestamp - timestamp).TotalSeconds;
            // Already past the end time, for example because the view was inactive, so the craft
            // completes at once with no animation and _craftDelay stays null.
            if (timeRemain < 0)
            {
                _craftModule.CompleteCraft();
            }
            else
            {
                // Fraction of the craft already elapsed, so the slider resumes part-way: start 0,
                // end 10,000 ms, now 4,000 gives 0.4, and the tween then runs linearly to 1 over
                // the remaining 6 s.
                float initialValue = (float)(timestamp - activeProcess.StartTimestamp) / (activeProcess.EndTimestamp - activeProcess.StartTimestamp);
                _craftSlider.value = initialValue;
                _craftDelay = DOTween.To(() => _craftSlider.value, x => _craftSlider.value = x, 1, (float)timeRemain).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _craftModule.CompleteCraft();
                    // Cleared before Draw so that a redraw landing in CraftLaunched again can
                    // start a fresh tween.
                    _craftDelay = null;
                    Draw();
                });   
            }
        }

        private void Open()
        {
            // Compares the recipe's OpenCost with current skill points; after OpenRecipe the view
            // redraws through the OnOpenRecipe event, not here.
            if (_actualModel.OpenCost > _skillpointsModule.GetPoints())
            {
                SetNotEnoughPointsNotification();
                return;
            }
            _craftModule.OpenRecipe(_actualModel.ProductId);
        }

        public void SetModel(CraftRecipe recipe)
        {
            // A null recipe throws here rather than leaving _model null.
            _model = recipe ?? throw new NullReferenceException("recipe cannot be null");
            Draw();
        }

        private void SetInventoryFullNotification()
        {
            // All three notifications reuse _inventoryFullNotifData and differ only in their
            // localized text.
            _notif.Show(_inventoryFullNotifData, GameLocalization.Localize("inventory_is_full"), null);
        }
        
        private void SetNotEnoughPointsNotification()
        {
            _notif.Show(_inventoryFullNotifData, GameLocalization.Localize("not_enough_points_to_study"), null);
        }
        
        private void SetNotEnoughResourcesNotification()
        {
            _notif.Show(_inventoryFullNotifData, GameLocalization.Localize("not_enough_resources"), null);
        }

        private void Draw()
        {
            // Inactive views skip drawing; OnEnable redraws them when shown again.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            if (_actualModel == null)
            {
                return;
            }
            DrawProduct();
            DrawRecipe();
            DrawState();
        }

        private void DrawProduct()
        {
            GameItem item = GetItem(_actualModel.ProductId);
            _productImage.sprite = item.LoadIcon();
            _titleLabel.text = GameLocalization.Localize(item.GetNameKey());
            _descriptionLabel.text = GameLocalization.Localize(item.GetDescriptionKey());
        }

        private void DrawRecipe()
        {
            IList<RecipeElementModel> productItems = GetRecipeElementModelsModels();
            // Fills the fixed slots in order: with 5 slots and 3 requirements, slots 0–2 get
            // models and slots 3–4 get null; requirements beyond the slot count are not shown.
            for (int i = 0; i < _recipeElements.Length; i++)
            {
                _recipeElements[i].SetModel(i < productItems.Count ? productItems[i] : null);
            }
        }
        
        private IList<RecipeElementModel> GetRecipeElementModelsModels()
        {
            List<RecipeElementModel> models = new List<RecipeElementModel>();
            // One model per requirement, in the dictionary's enumeration order, pairing the needed
            // count with the count currently in the inventory.
            foreach (KeyValuePair<string, int> recipeElement in _actualModel.Requirements)
            {
                RecipeElementModel model = new RecipeElementModel
                {
                    Item = GetItem(recipeElement.Key),
                    NeededCount = recipeElement.Value,
                    OwnedCount = _inventoryModule.Count(recipeElement.Key)
                };
                models.Add(model);
            }

            return models;
        }

        private void DrawState()
        {
            // Expects the button's target graphic to be an Image; only the two craft states change
            // its sprite.
            var image = _craftButton.targetGraphic as Image;
            switch (GetViewState())
            {
                case ViewState.CraftAvailable:
                    image.sprite = _buttonEnabledSprite;
                    _craftButton.interactable = true;
                    _craftButton.gameObject.SetActive(true);
                    _restrictedByLevelPanel.SetActive(false);
                    _openButton.gameObject.SetActive(false);
                    _craftSlider.gameObject.SetActive(false);
                    break;
                case ViewState.NotEnoughResources:
                    image.sprite = _buttonDisabledSprite;
                    // Stays clickable with the disabled sprite, so a click goes to Craft and shows
                    // the not-enough-resources notification.
                    _craftButton.interactable = true;
                    _craftButton.gameObject.SetActive(true);
                    _restrictedByLevelPanel.SetActive(false);
                    _openButton.gameObject.SetActive(false);
                    _craftSlider.gameObject.SetActive(false);
                    break;
                case ViewState.RecipeClosed:
                    _craftButton.gameObject.SetActive(false);
                    _restrictedByLevelPanel.SetActive(false);
                    _openButton.gameObject.SetActive(true);
                    _craftSlider.gameObject.SetActive(false);
                    // The open cost is shown as a plain number.
                    _openButtonLabel.text = _actualModel.OpenCost.ToString();
                    break; 
                case ViewState.RestrictedByLevel:
                    _craftButton.gameObject.SetActive(false);
                    _openButton.gameObject.SetActive(false);
                    _restrictedByLevelPanel.SetActive(true);
                    _craftSlider.gameObject.SetActive(false);
                    // Localized prefix followed directly by the required level number.
                    _restrictedLabel.text = GameLocalization.Localize("required_level_key") + _actualModel.RequiredLevel;
                    break; 
                case ViewState.CraftLaunched:
                    _craftButton.gameObject.SetActive(true);
                    _craftButton.interactable = false;
                    _openButton.gameObject.SetActive(false);
                    _restrictedByLevelPanel.SetActive(false);
                    _craftSlider.gameObject.SetActive(true);
                    // Called on every redraw in this state; the _craftDelay check keeps it to one
                    // tween per craft.
                    RunCraftDelay();
                    break; 
            }
        }

        private ViewState GetViewState()
        {
            // Checks run in priority order: an active craft beats everything, then level, then
            // whether the recipe is opened, then resources. So a level-locked recipe shows
            // RestrictedByLevel even if it is already opened.
            CraftState modelState = _craftModule.GetState();
            if (modelState.ActiveProcess != null)
            {
                return ViewState.CraftLaunched;
            }
            if (_actualModel.RequiredLevel > _experienceModule.GetLvl())
            {
                return ViewState.RestrictedByLevel;
            }
            RecipeState recipeState = modelState.GetState(_actualModel.ProductId);
            if (!recipeState.IsOpened)
            {
                return ViewState.RecipeClosed;
            }
            if (!_craftModule.ResourcesAvailable(_actualModel))
            {
                return ViewState.NotEnoughResources;
            }
            return ViewState.CraftAvailable;
        }

        private GameItem GetItem(string id) => Definitions.Get<GameItem>(id);

        private enum ViewState
        {
            CraftAvailable,
            NotEnoughResources,
            RecipeClosed,
            RestrictedByLevel,
            CraftLaunched,
        }
    }
}
