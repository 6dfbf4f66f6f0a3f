/*
 * Runs the player's inventory as a module over a GameItemStorage of stacks. Add sends coins and
 * black marks to their modules and puts everything else into stacks, pushing an add event with the
 * amount stored, while Remove pushes a remove event with the amount actually held. Other members
 * query stacks or pass index operations to the storage. Storage changes reach OnStorageChange
 * through a listener added whenever a state is set.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;

namespace ConcreteSharedLogic.src.Modules
{
    public class PlayerInventoryModule : ModuleBase<PlayInventoryInfo>, IStorage
    {
        /// <summary>
        /// A new inventory has 20 stacks.
        /// </summary>
        public const int DefaultCapacity = 20;

        /// <summary>
        /// Starts with an empty handler, so invoking it never meets null even with no listeners.
        /// </summary>
        public event Action OnStorageChange = () => { };

        public PlayerInventoryModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        [SharedLogicCommand]
        public int Add(string itemId, int count, byte collectedCount = 0, float durabilityMult = 1.0f)
        {
            // A zero or negative count adds nothing and returns 0.
            if (count <= 0)
            {
                return 0;
            }

            // Coins and black marks are currencies: they go to their modules, not into a stack.
            var item = Definitions.Get<GameItem>(itemId);
            if (item is CoinsDef)
            {
                SharedLogic.Get<MoneyModule>().AddMoney((uint)count);
                return count;
            }

            if (item is BlackMarkDef)
            {
                var marks = SharedLogic.Get<BlackMarkModule>();
                // Only the room left under MaxMarks is taken; with room for 2 and a count of 5, 2
                // marks are added and 2 is returned.
                var taken = Math.Min(count, BlackMarkModule.MaxMarks - marks.GetMarksAmount());
                marks.AddMark((byte)taken);
                return taken;
            }

            // The storage's result is returned, and the event is pushed only when it is positive.
            var added = State.Items.Add(itemId, count, collectedCount, durabilityMult);
            if (added > 0)
            {
                SharedLogic.EventManager.PushEvent(new PlayerInventoryItemAddEvent(itemId, added));
            }

            return added;
        }

        [SharedLogicCommand]
        public void Remove(string itemId, int count)
        {
            // Computed before removing, so the event reports at most what was held: holding 3 and
            // removing 5 reports 3.
            var removed = Math.Min(count, Count(itemId));
            State.Items.Remove(itemId, count);
            if (removed > 0)
            {
                SharedLogic.EventManager.PushEvent(new PlayerInventoryItemRemovedEvent(itemId, removed));
            }
        }

        public int Count(string itemId)
        {
            return State.Items.Count(itemId);
        }

        // True when a stack of the item holds no more than count: taking count from the inventory frees that stack.
        public bool AnyStackLessOrEqual(string itemId, int count)
        {
            foreach (var stack in State.Items.Stacks)
            {
                // Empty stacks are skipped even if they keep an item id.
                if (!stack.IsEmpty() && stack.ItemId == itemId && stack.Count <= count)
                {
                    return true;
                }
            }

            return false;
        }

        // How many more of the item the inventory can take: the room left in its stacks and in the free stacks.
        public int FreeCountFor(string itemId)
        {
            // The configured stack size is held to 1 through 255; 0 becomes 1 and 300 becomes 255.
            var stackSize = Math.Max(1, Math.Min(Definitions.Get<GameItem>(itemId).StackSize, byte.MaxValue));
            var free = 0;
            foreach (var stack in State.Items.Stacks)
            {
                if (stack.IsEmpty())
                {
                    free += stackSize;
                }
                else if (stack.ItemId == itemId && stackSize > 1)
                {
                    // Non-stackable items get no room from their filled stacks; with a stack size
                    // of 10, a stack of 7 and two empty stacks give 3 + 20 = 23.
                    free += Math.Max(0, stackSize - stack.Count);
                }
            }

            return free;
        }

        public int GetFreeStacksCount()
        {
            return State.Items.GetFreeStacksCount();
        }

        public List<GameItemsStack> GetAllElements()
        {
            return State.Items.GetAllElements();
        }

        public GameItemsStack GetAt(int index)
        {
            return State.Items.GetAt(index);
        }

        /// <summary>
        /// These index members pass straight to the storage and push none of the add or remove
        /// events.
        /// </summary>
        public void SetAt(int index, string itemId, int count, byte collectedCount, float durability)
        {
            State.Items.SetAt(index, itemId, count, collectedCount, durability);
        }

        public void RemoveAt(int index, bool silence = false)
        {
            State.Items.RemoveAt(index, silence);
        }

        public void RemoveOneAt(int index)
        {
            State.Items.RemoveOneAt(index);
        }

        public int GetFreeStackIndex()
        {
            return State.Items.GetFreeStackIndex();
        }

        public int GetMaxCapacity()
        {
            return State.Items.GetMaxCapacity();
        }

        public void Separate(int index)
        {
            State.Items.Separate(index);
        }

        public void InvokeChange()
        {
            State.Items.InvokeChange();
        }

        public void AddListener(Action onChange)
        {
            OnStorageChange += onChange;
        }

        public void RemoveListener(Action onChange)
        {
            OnStorageChange -= onChange;
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new PlayInventoryInfo
            {
                Items = GameItemStorage.CreateByCapacity(DefaultCapacity)
            };
        }

        protected override void AfterSetState()
        {
            // The lambda reads OnStorageChange when it runs, so handlers added later through
            // AddListener are still reached.
            State.Items.AddListener(() => OnStorageChange());
        }
    }
}
