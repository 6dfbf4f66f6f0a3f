/*
 * Manages crafting recipes: which ones are opened with skill points, which ones were watched, and
 * one timed craft in progress. OpenRecipe spends points from the skill point module. Craft checks
 * that the recipe is opened and that inventory space and resources exist, then stores an
 * ActiveCraft. CompleteCraft later removes the ingredients and adds the product. The recipe list
 * is rebuilt from the definitions whenever state is set, and Reset refunds spent points before
 * restoring the defaults.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using JM.LinqFaster;
using MessagePack;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;
using SharedLogic.Extensions;
using SharedLogic.SharedLogic.src.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public sealed class CraftState
    {
        [Key(0)]
        public List<RecipeState> RecipeStates;
        [Key(1)]
        public ActiveCraft ActiveProcess;

        /// <summary>
        /// List.Find returns null when no state has this id.
        /// </summary>
        public RecipeState GetState(string recipeId)
        {
            return RecipeStates.Find((r) => r.RecipeId == recipeId);
        }
    }

    [MessagePackObject]
    public sealed class RecipeState
    {
        [Key(0)]
        public int RecipeHash;
        [Key(1)]
        public bool IsOpened;
        [Key(2)]
        public bool IsWatched;

        /// <summary>
        /// Only the hash is serialized; the id is looked up again through
        /// Definitions.CraftRecipesHashMap, and a null id is stored as hash 0.
        /// </summary>
        [IgnoreMember]
        public string RecipeId
        {
            get => RecipeHash == 0 ? null : Definitions.CraftRecipesHashMap[RecipeHash];
            set => RecipeHash = value?.ComputeHash() ?? 0;
        }

        /// <summary>
        /// Finds the recipe whose ProductId equals RecipeId on first use and caches it; First
        /// throws if no recipe matches.
        /// </summary>
        [IgnoreMember]
        public int LvlToOpen
        {
            get
            {
                if (_reciepe == null)
                {
                    _reciepe = _reciepes.First(c => c.ProductId == RecipeId);
                }

                return _reciepe.RequiredLevel;
            }
        }

        private CraftRecipe _reciepe;

        /// <summary>
        /// Static, so the recipe list is read once for all instances.
        /// </summary>
        private static List<CraftRecipe> _reciepes = Definitions.GetAll<CraftRecipe>();

    }

    /// <summary>
    /// Timestamps are in milliseconds; EndTimestamp is the start time plus the recipe's craft time
    /// times 1000.
    /// </summary>
    [MessagePackObject]
    public sealed class ActiveCraft
    {
        [Key(0)]
        public string ResultId;
        [Key(1)]
        public long StartTimestamp;
        [Key(2)]
        public long EndTimestamp;
    }

    public class CraftModule : ModuleBase<CraftState>
    {
        /// <summary>
        /// Empty default handlers let the events be raised without a null check.
        /// </summary>
        public event Action<string> OnOpenRecipe = (s) => { };
        public event Action<string> OnWatch = (s) => { };
        public event Action OnCompleteCraft = () => { };
        public event Action OnReset = () => { };
        /// <summary>
        /// Assigned in AfterSetState; they are null before state is first set.
        /// </summary>
        SkillpointsModule _skillpointsModule;
        PlayerInventoryModule _inventoryModule;
        ExperienceModule _experienceModule;

        public CraftModule(SharedLogicCore sharedLogic) : base(sharedLogic) { }


        public bool HasSpentSkillPoints
        {
            get
            {
                return CalcOpenedRecipiesSkillPoints() > 0;
            }
        }

        /// <summary>
        /// Reset is allowed only while no craft is in progress.
        /// </summary>
        public bool CanReset
        {
            get
            {
                return State.ActiveProcess == null;
            }
        }

        public CraftState GetStateUnsafe()
        {
            return State;
        }

        [SharedLogicCommand]
        internal void OpenRecipe(string recipeId)
        {
            var recipeState = State.GetState(recipeId);
            // An opened recipe returns early, so its cost is never charged twice.
            if (recipeState.IsOpened)
            {
                return;
            }

            var definition = GetDefinitionById(recipeId);
            // The check throws before any change, so a failed open leaves the points and the flags
            // as they were.
            if (_skillpointsModule.GetPoints() < definition.OpenCost)
            {
                throw new Exception("Not enough points");
            }

            recipeState.IsOpened = true;
            _skillpointsModule.Consume((uint)definition.OpenCost);
            OnOpenRecipe(recipeId);

        }

        [SharedLogicCommand]
        internal void Craft(string recipeId)
        {
            // Only one craft runs at a time. Each failed check returns silently, and no resources
            // are taken here.
            if (State.ActiveProcess != null)
            {
                return;
            }
            if (!IsRecipeOpened(recipeId))
            {
                return;
            }
            var craftRecipe = GetDefinitionById(recipeId);
            if (!CanPlaceInInventory(craftRecipe))
            {
                return;
            }

            if (!ResourcesAvailable(craftRecipe))
            {
                return;
            }

            // With CraftTimeInSeconds 30, EndTimestamp is 30,000 ms after StartTimestamp.
            var craftProcess = new ActiveCraft()
            {
                ResultId = craftRecipe.ProductId,
                StartTimestamp = SharedTime.GetTimestamp(),
                EndTimestamp = SharedTime.GetTimestamp() + craftRecipe.CraftTimeInSeconds * 1000
            };

            State.ActiveProcess = craftProcess;
        }


        /// <summary>
        /// Counts slots the ingredients should free, scales them by the product's stack size, adds
        /// the free space for the product and compares the total with the amount produced.
        /// </summary>
        internal bool CanPlaceInInventory(CraftRecipe craftRecipe)
        {

            var countInResults = 0;
            //need place in inventory
            foreach (var item in craftRecipe.Requirements)
            {
                var craftingItem = Definitions.Get<GameItem>(item.Key);

                // Each unit of an unstackable ingredient counts as one slot.
                if (craftingItem.StackSize == 1)
                {
                    countInResults += item.Value;
                    continue;
                }


                // A stackable ingredient counts only when the inventory reports a stack of it at
                // or below the required amount.
                var lastStackInfo = SharedLogic.Get<PlayerInventoryModule>()
                    .AnyStackLessOrEqual(craftingItem.Id, item.Value);

                if (lastStackInfo)
                {
                    countInResults += item.Value;
                }
            }


            // Two unstackable ingredients and a product stack size of 10 give 20, which covers a
            // count of 5 even with no free space.
            countInResults *= Definitions.Get<GameItem>(craftRecipe.ProductId).StackSize;

            return (countInResults + SharedLogic.Get<PlayerInventoryModule>().FreeCountFor(craftRecipe.ProductId)) >= craftRecipe.Count;
        }


        /// <summary>
        /// A recipe with no requirements is always available.
        /// </summary>
        public bool ResourcesAvailable(CraftRecipe recipe)
        {
            foreach (var req in recipe.Requirements)
            {
                if (_inventoryModule.Count(req.Key) < req.Value)
                {
                    return false;
                }
            }
            return true;
        }

        [SharedLogicCommand]
        internal void CompleteCraft()
        {
            var active = State.ActiveProcess;
            if (active == null)
            {
                return;
            }

            // Clearing the active craft first lets a new craft start after this one completes.
            State.ActiveProcess = null;
            // ResultId holds the product id, which also serves as the recipe id.
            var craftRecipe = GetDefinitionById(active.ResultId);

            foreach (var item in craftRecipe.Requirements)
            {
                _inventoryModule.Remove(item.Key, item.Value);
            }

            _inventoryModule.Add(craftRecipe.ProductId, craftRecipe.Count);
            OnCompleteCraft();

            SharedLogic.Get<StatisticModule>().StoreStatitic(ActionType.Craft, craftRecipe.ProductId, craftRecipe.Count);
        }

        [SharedLogicCommand]
        internal void Reset()
        {
            if (CanReset)
            {
                // The refund must come before the defaults are restored, because it reads the
                // current opened flags; after the reset it would find only default recipes.
                SpentSkillPointsBack();
                MakeDefaultStateProtected();
                OnReset();
            }
        }

        internal void SpentSkillPointsBack()
        {
            var spentPoints = (uint)CalcOpenedRecipiesSkillPoints();
            _skillpointsModule.AddPoints(spentPoints);
        }

        [SharedLogicCommand]
        internal void MarkAsWatched(string id)
        {
            var recipeState = State.RecipeStates.Find((r) => r.RecipeId == id);
            if (recipeState == null)
            {
                throw new NullReferenceException("Not found recipe with id:" + id);
            }

            // Below the required level nothing changes and OnWatch is not raised.
            if (_experienceModule.GetLvl() >= recipeState.LvlToOpen)
            {
                recipeState.IsWatched = true;
                OnWatch(id);
            }
        }

        /// <summary>
        /// An unknown id counts as not opened.
        /// </summary>
        public bool IsRecipeOpened(string id)
        {
            foreach (var r in State.RecipeStates)
            {
                if (r.RecipeId == id)
                {
                    return r.IsOpened;
                }
            }
            return false;
        }

        /// <summary>
        /// Linear search by ProductId; returns null when no recipe matches.
        /// </summary>
        CraftRecipe GetDefinitionById(string recipeId)
        {
            var all = Definitions.GetAll<CraftRecipe>();
            foreach (var r in all)
            {
                if (r.ProductId == recipeId)
                {
                    return r;
                }
            }
            return null;
        }

        public CraftState GetState()
        {
            return State;
        }

        protected override void AfterSetState()
        {
            base.AfterSetState();

            // These references are cached here, so they exist only after state has been set.
            _skillpointsModule = this.SharedLogic.Get<SkillpointsModule>();
            _inventoryModule = this.SharedLogic.Get<PlayerInventoryModule>();
            _experienceModule = this.SharedLogic.Get<ExperienceModule>();

            var allRecipes = Definitions.GetAll<CraftRecipe>();
            var newRecipeStates = new List<RecipeState>();

            // The list takes the order of the definitions. Recipes found in the saved state keep
            // their flags, new recipes take their configured default, and saved entries without a
            // definition are dropped.
            foreach (var recipe in allRecipes)
            {
                var defaultState = new RecipeState()
                {
                    IsOpened = recipe.IsOpened,
                    RecipeId = recipe.ProductId
                };

                var existedRecipe = State.RecipeStates.FirstOrDefault(c => c.RecipeId == recipe.ProductId);
                if (existedRecipe != null)
                {
                    defaultState.IsOpened = existedRecipe.IsOpened;
                    defaultState.IsWatched = existedRecipe.IsWatched;
                }

                newRecipeStates.Add(defaultState);
            }
            State.RecipeStates = newRecipeStates;

        }


        /// <summary>
        /// Sums OpenCost over opened recipes that are not opened by default. Opened recipes costing
        /// 3 and 5, plus one default-opened recipe, give 8.
        /// </summary>
        public int CalcOpenedRecipiesSkillPoints()
        {
            var spentPoints = 0;
            foreach (var recipiesState in State.RecipeStates)
            {
                //If recipe opened
                if (recipiesState.IsOpened)
                {
                    var config = GetDefinitionById(recipiesState.RecipeId);

                    //check if config exist  & check if it required by default.
                    //we don't need to count required by default recepies like assemby bench or work bench
                    if (config != null && !config.IsOpened)
                    {
                        spentPoints += config.OpenCost;
                    }
                }
            }
            return spentPoints;
        }


        /// <summary>
        /// The fresh state has no active craft, and no recipe is marked as watched.
        /// </summary>
        protected override void MakeDefaultStateProtected()
        {
            var allRecipes = Definitions.GetAll<CraftRecipe>();
            var newRecipeStates = new List<RecipeState>();
            foreach (var recipe in allRecipes)
            {
                var defaultState = new RecipeState()
                {
                    IsOpened = recipe.IsOpened,
                    RecipeId = recipe.ProductId
                };

                newRecipeStates.Add(defaultState);
            }

            State = new CraftState()
            {
                RecipeStates = newRecipeStates
            };
        }
    }
}
