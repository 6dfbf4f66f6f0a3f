/*
 * Builds and keeps current the grid of craft recipe slots and the details panel for the selected
 * one. Awake gets the craft, experience and skill point modules, subscribes to their changes,
 * caches all recipe definitions by product id and wires the close and reset buttons. Start runs
 * after that, so the cache is full when FillElements creates a slot for each recipe state, pads
 * the grid with empty slots and selects a slot. Level-ups, opened recipes and resets redraw every
 * slot, and a watch event redraws only that recipe's slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Anal;
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using DarkTonic.MasterAudio;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.Craft
{
	public class CraftView : MonoBehaviour
	{
		[SerializeField]
		private GridLayoutGroup _togglesGrid;

		[SerializeField]
		private ToggleGroup _toggleGroup;

		[SerializeField]
		private CraftElement _prefab;

		[SerializeField]
		private Transform _craftElementContentRoot;

		[SerializeField]
		private Sprite _activeBgSprite;

		[SerializeField]
		private Sprite _inactiveBgSprite;

		[SerializeField]
		private RecipeView _recipeView;

		[SerializeField]
		private Button _resetButton;

		[SerializeField]
		private TextMeshProUGUI _skillpointsLabel;

		[SerializeField]
		private Button _closeButton;

		/// <summary>
		/// Tracks only real recipe slots, keyed by product id. Filler slots are never added, so
		/// redraws skip them.
		/// </summary>
		private readonly IDictionary<string, CraftElement> _craftElements = new Dictionary<string, CraftElement>();

		/// <summary>
		/// Product id to recipe. Recipe-state ids are looked up here, so a recipe's RecipeId and
		/// its ProductId must match.
		/// </summary>
		private readonly IDictionary<string, CraftRecipe> _recipeCache = new Dictionary<string, CraftRecipe>();

		private CraftModule _craftModule;

		private ExperienceModule _experienceModule;

		private SkillpointsModule _skillpointsModule;

		private const int _resetCraftCost = 5;

		public string CurrentSelected { get; private set; }

		/// <summary>
		/// Remembers the selection and fills the recipe panel. It marks the recipe as watched only
		/// once, and a state that is not found is ignored. GetRecipe throws for ids that are not in
		/// the cache.
		/// </summary>
		public void NotifyOnSelect(string recipeId)
		{
			CurrentSelected = recipeId;
			_recipeView.SetModel(GetRecipe(recipeId));
			RecipeState recipeState = _craftModule.GetState().RecipeStates.Find((RecipeState r) => r.RecipeId == recipeId);
			if (recipeState != null && !recipeState.IsWatched)
			{
				_craftModule.MarkAsWatched(recipeId);
			}
		}

		private void Awake()
		{
			_craftModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<CraftModule>();
			_experienceModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>();
			_skillpointsModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<SkillpointsModule>();
			BindEvents();
			CacheRecipes();
			SetupButtons();
		}

		public RectTransform GetCloseButtonRect()
		{
			return _closeButton.GetComponent<RectTransform>();
		}

		private void Start()
		{
			FillElements();
			DrawSkillpoints();
		}

		private void BindEvents()
		{
			_craftModule.OnOpenRecipe += OpenRecepieHandler;
			_craftModule.OnWatch += UpdateView;
			SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<LevelUpEvent>(LevelUpHandler);
			SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.EventManager.SubscribeTo<SkillPointsUpdateEvent>(OnPointsUpdate);
			_craftModule.OnReset += UpdateAllViews;
		}

		private void LevelUpHandler(LevelUpEvent eventData)
		{
			UpdateAllViews();
		}

		private void UpdateAllViews()
		{
			foreach (KeyValuePair<string, CraftElement> craftElement in _craftElements)
			{
				craftElement.Value.SetModel(GetElementModel(GetRecipe(craftElement.Key)));
			}
		}

		private void OpenRecepieHandler(string recipeId)
		{
			UpdateAllViews();
		}

		private void UpdateView(string recipeId)
		{
			CraftRecipe recipe = GetRecipe(recipeId);
			_craftElements[recipeId].SetModel(GetElementModel(recipe));
		}

		private void OnPointsUpdate(SkillPointsUpdateEvent eventData)
		{
			DrawSkillpoints();
		}

		private void CacheRecipes()
		{
			List<CraftRecipe> all = Definitions.GetAll<CraftRecipe>();
			foreach (CraftRecipe item in all)
			{
				// Dictionary.Add throws if two definitions share a ProductId.
				_recipeCache.Add(item.ProductId, item);
			}
		}

		private void SetupButtons()
		{
			_closeButton.onClick.AddListener(delegate
			{
				base.gameObject.SetActive(value: false);
				MasterAudio.PlaySound("GUI (1)", 1f, null, 0f);
			});
			_resetButton.onClick.AddListener(delegate
			{
				ResetButtonHandler();
				MasterAudio.PlaySound("GUI (1)", 1f, null, 0f);
			});
		}

		/// <summary>
		/// The confirmation dialog opens only when the module allows a reset and points have been
		/// spent. The cost of 5 is put into the localized text, and choosing "no" does nothing.
		/// </summary>
		private void ResetButtonHandler()
		{
			if (_craftModule.CanReset && _craftModule.HasSpentSkillPoints)
			{
				YesNoDialog.YesNoDialog.Show(GameLocalization.Localize("reset_craft_title"), string.Format(GameLocalization.Localize("reset_craft_text"), 5), GameLocalization.Localize("yes_button_key"), PayAndReset, GameLocalization.Localize("no_button_key"), delegate
				{
				});
			}
		}

		/// <summary>
		/// The reset happens, and the purchase is logged, only if the 5 coins were actually spent.
		/// </summary>
		private void PayAndReset()
		{
			if (SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic.Get<MoneyModule>().SpendMoney(5u))
			{
				_craftModule.Reset();
				AnalManager.InAppPurchase("SkillReset", "SkillReset", 1, 5, "Coin");
			}
		}

		/// <summary>
		/// A recipe state without a matching definition logs an error and gets no slot, so later
		/// lookups for its id fail.
		/// </summary>
		private void FillElements()
		{
			CraftState state = _craftModule.GetState();
			foreach (RecipeState recipeState in state.RecipeStates)
			{
				CraftRecipe recipe = _recipeCache.ContainsKey(recipeState.RecipeId) ? _recipeCache[recipeState.RecipeId] : null;
				if (recipe == null)
				{
					UnityEngine.Debug.LogError("Not found def:" + recipeState.RecipeId);
					continue;
				}
				CraftElementModel model = GetElementModel(recipe);
				_craftElements.Add(recipe.ProductId, GenerateCraftElement(model));
			}
			FillEmptyCraftElementsToNearestMult();
			SelectElement();
		}

		/// <summary>
		/// Pads the grid to at least four full rows, or else to the next full row. Example: with 4
		/// columns and 10 recipes, 16 minus 10 gives 6 empty slots. With 18 recipes, 18 % 4 = 2, so
		/// 2 slots are added to reach 20.
		/// </summary>
		private int GetCraftElementsDeltaFill()
		{
			int constraintCount = _togglesGrid.constraintCount;
			int count = _craftElements.Count;
			int num = constraintCount * 4;
			if (num >= count)
			{
				return num - count;
			}
			return GetDeltaToNearestMult(count, constraintCount);
		}

		/// <summary>
		/// A remainder of 0 gives 0. Otherwise it gives the distance to the next multiple, for
		/// example 18 and 4 give 2.
		/// </summary>
		private static int GetDeltaToNearestMult(int dividend, int divider)
		{
			int num = dividend % divider;
			return (num <= 0) ? (-num) : (divider - num);
		}

		private CraftElement GenerateCraftElement(CraftElementModel model)
		{
			CraftElement obj = UnityEngine.Object.Instantiate(_prefab, Vector3.zero, Quaternion.identity, _craftElementContentRoot);
			CraftElement component = obj.GetComponent<CraftElement>();
			component.SetModel(model);
			return component;
		}

		private void GenerateEmptyCraftElement()
		{
			GenerateCraftElement(new CraftElementModel
			{
				BackgroundSprite = _inactiveBgSprite,
				RecipeState = CraftElementState.Empty,
				ToggleGroup = _toggleGroup,
				RootView = this
			});
		}

		private void FillEmptyCraftElementsToNearestMult()
		{
			// The limit is recomputed on each pass, but it stays fixed because empty slots never
			// enter _craftElements.
			for (int i = 0; i != GetCraftElementsDeltaFill(); i++)
			{
				GenerateEmptyCraftElement();
			}
		}

		/// <summary>
		/// The background is active whenever the player's level meets the requirement. This is
		/// independent of whether the recipe is opened.
		/// </summary>
		private CraftElementModel GetElementModel(CraftRecipe recipe)
		{
			return new CraftElementModel
			{
				BackgroundSprite = ((recipe.RequiredLevel <= _experienceModule.GetLvl()) ? _activeBgSprite : _inactiveBgSprite),
				Item = Definitions.Get<GameItem>(recipe.ProductId),
				RecipeState = GetElementState(recipe),
				ToggleGroup = _toggleGroup,
				RootView = this
			};
		}

		/// <summary>
		/// The checks run in a fixed order. Too low a level gives Unavailable before the opened
		/// flag is looked at. An opened recipe is Opened. Otherwise the recipe's open cost is
		/// compared with the current skill points.
		/// </summary>
		private CraftElementState GetElementState(CraftRecipe recipe)
		{
			CraftState state = _craftModule.GetState();
			RecipeState state2 = state.GetState(recipe.ProductId);
			if (recipe.RequiredLevel > _experienceModule.GetLvl())
			{
				return CraftElementState.Unavailable;
			}
			RecipeState state3 = _craftModule.GetStateUnsafe().GetState(recipe.ProductId);
			if (state3.IsOpened)
			{
				return CraftElementState.Opened;
			}
			return (recipe.OpenCost <= _skillpointsModule.GetPoints()) ? CraftElementState.CanOpen : CraftElementState.CantOpen;
		}

		/// <summary>
		/// Runs only when no toggle is on. It picks the active craft process's result if there is
		/// one, and otherwise the first slot. Turning that toggle on triggers NotifyOnSelect
		/// through the slot's handler. It throws if there are no slots, or if the process's result
		/// has no slot.
		/// </summary>
		private void SelectElement()
		{
			if (!_toggleGroup.AnyTogglesOn())
			{
				CraftState state = _craftModule.GetState();
				CraftElement craftElement = _craftElements.Values.First();
				if (state.ActiveProcess != null)
				{
					craftElement = _craftElements[state.ActiveProcess.ResultId];
				}
				Toggle component = craftElement.GetComponent<Toggle>();
				if (component != null)
				{
					component.isOn = true;
				}
			}
		}

		private void DrawSkillpoints()
		{
			_skillpointsLabel.text = IntToStringCacher.GetString((float)_skillpointsModule.GetPoints());
		}

		private CraftRecipe GetRecipe(string id)
		{
			if (!_recipeCache.ContainsKey(id))
			{
				throw new KeyNotFoundException(string.Format("Not found key <color=red>{0}</color> in cache!", id));
			}
			return _recipeCache[id];
		}

		/// <summary>
		/// Finds the slot by a linear scan of the tracked slots and throws when the recipe has no
		/// slot.
		/// </summary>
		public RectTransform GetRectOf(string reciepeId)
		{
			foreach (KeyValuePair<string, CraftElement> craftElement in _craftElements)
			{
				if (craftElement.Key == reciepeId)
				{
					return craftElement.Value.GetComponent<RectTransform>();
				}
			}
			throw new Exception("not found reciepe with id in craft view " + reciepeId);
		}

		public RectTransform GetRectOfCraftButton()
		{
			return _recipeView.GetCraftButtonRect();
		}
	}
}
