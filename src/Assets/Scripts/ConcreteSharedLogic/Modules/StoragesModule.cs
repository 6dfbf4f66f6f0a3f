/*
 * Routes storage operations by integer id: 0 is the player inventory module, 1 is the equipment
 * module, and ids from 2 up are GameItemStorage instances kept in serialized state. Most methods
 * resolve the id through GetById and pass the call to the resulting IStorage. Swap, AddFrom and
 * the take-all commands move stacks between storages: items with StackSize 1 move by slot and
 * stackable items move by count. These methods then call InvokeChange, so listeners registered
 * through SubscribeToChange are told of the change. RegisterStorage, UnRegisterStorage, Resize,
 * Contains and IsEmpty act only on the dictionary of ids 2 and up.
 */
using ConcreteSharedLogic.src.Items;
using ConcreteSharedLogic.src.Modules;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using MessagePack;

namespace SharedLogic.ConcreteSharedLogic.src.Modules
{
    [MessagePackObject]
    public class StoragesModuleState
    {
        /// <summary>
        /// Keyed by storage id. Ids 0 and 1 are never added here, because GetById resolves them to
        /// other modules.
        /// </summary>
        [Key(0)]
        public Dictionary<int,GameItemStorage> Storages;
    }

    public class StoragesModule : ModuleBase<StoragesModuleState>
    {
        /// <summary>
        /// Fetched once in the constructor and returned by GetById for id 0.
        /// </summary>
        private PlayerInventoryModule _playerInventoryModule;

        public StoragesModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
            _playerInventoryModule = sharedLogic.Get<PlayerInventoryModule>();
        }

        internal int RegisterStorage(int capacity)
        {
            int key = -1;
            // Scans upward from 2 for the lowest unused id, so an id freed by UnRegisterStorage is
            // reused: with 2 and 4 registered, the next storage gets 3. The result stays -1 only
            // if no key is free.
            for (int i = 2; i < int.MaxValue; i++)
            {
                if (!State.Storages.ContainsKey(i))
                {
                    State.Storages.Add(i,GameItemStorage.CreateByCapacity(capacity));
                    key = i;
                    break;
                }
            }

            return key;
        }

        public IStorage GetPlayerInventory()
        {
            return GetById(0);
        }

        internal void UnRegisterStorage(int indx)
        {
            // Unknown ids are ignored.
            if (State.Storages.ContainsKey(indx))
            {
                State.Storages.Remove(indx);
            }
        }

        public List<GameItemsStack> GetAllElements(int storageIndex)
        {
            IStorage storage = GetById(storageIndex);
            return storage.GetAllElements();
        }

        internal GameItemsStack GetAt(int storgaeIndex,int index)
        {
            IStorage storage = GetById(storgaeIndex);
            return storage.GetAt(index);
        }

        [SharedLogicCommand]
        internal void RemoveAt(int storageIndex, int index, bool silence = false)
        {
            IStorage storage = GetById(storageIndex);
            storage.RemoveAt(index,silence);
        }


        [SharedLogicCommand]
        internal void RemoveOneAt(int storageIndex, int index)
        {
            IStorage storage = GetById(storageIndex);
            storage.RemoveOneAt(index);
        }

        [SharedLogicCommand]
        internal int Add(int storgeindex,string item, int count, byte collectedCount = 0, float durabilityMult = 1.0f)
        {
            IStorage storage = GetById(storgeindex);
            return storage.Add(item,count,collectedCount,durabilityMult);
        }

        public int GetFreeStacksCount(int storageIndex)
        {
            IStorage storage = GetById(storageIndex);
            return storage.GetFreeStacksCount();
        }

        [SharedLogicCommand]
        internal void Swap(int storageindexFrom,int storageIndexTo, int from, int to)
        {
            IStorage stfrom = GetById(storageindexFrom);
            IStorage stTo = GetById(storageIndexTo);

            // Moving a slot onto itself does nothing and fires no change event.
            if (storageindexFrom == storageIndexTo && from == to)
                return;

            var stackFrom = stfrom.GetAt(from);
            var stackTo = stTo.GetAt(to);

            // The source stack's collected count, used up one push at a time in the loop below.
            var totalCountOfCollected = stackFrom.CollectedCount;

            //same stack?
            if (!stackTo.IsEmpty() &&  stackFrom.ItemId == stackTo.ItemId && !stackFrom.IsEmpty())
            {
                //push from 1 to 2
                while(true)
                {
                    // Items move one at a time. The push flag is true for as many pushes as the
                    // source's CollectedCount, so with CollectedCount 2 the first two items moved
                    // are pushed as collected and the rest are not. The loop ends when the target
                    // refuses a push, or when the source runs out and is cleared.
                    if(((IGameItemStackInternal)stackTo).Push(totalCountOfCollected-- > 0))
                    {
                        ((IGameItemStackInternal)stackFrom).RemoveOne();
                        if (stackFrom.Count == 0)
                        {
                            ((IGameItemStackInternal)stackFrom).Clear();
                            break;
                        }
                    }
                    else
                        break;
                }


            }
            else
            {
                // Reached when either slot is empty or the two items differ. Both stacks are
                // captured before their slots are replaced with new cleared stacks, so the values
                // written back come from the captured stacks even when both indices are in the
                // same storage.
                var itemFrom = stfrom.GetAllElements()[from];
                var itemTo = stTo.GetAllElements()[to];

                stfrom.GetAllElements()[from] = new GameItemsStack();
                ((IGameItemStackInternal)stfrom.GetAllElements()[from]).Clear();

                stTo.GetAllElements()[to] = new GameItemsStack();
                ((IGameItemStackInternal)stTo.GetAllElements()[to]).Clear();


                // Each slot receives the other slot's item, count, collected count and durability,
                // or is emptied through RemoveAt when the other slot held nothing.
                if (!itemTo.IsEmpty())
                    stfrom.SetAt(from, itemTo.ItemId, itemTo.Count, itemTo.CollectedCount,itemTo.Durability);
                else
                    stfrom.RemoveAt(@from);

                if (!itemFrom.IsEmpty())
                    stTo.SetAt(to, itemFrom.ItemId, itemFrom.Count, itemFrom.CollectedCount, itemFrom.Durability);
                else
                    stTo.RemoveAt(@to);
            }


            // Both storages are notified, so a storage is notified twice when source and target
            // share an id.
            stfrom.InvokeChange();
            stTo.InvokeChange();
        }


        internal void Resize(int storageIndex, int newSize)
        {
            // Ids not in the dictionary, including 0 and 1, are left unchanged.
            if (!State.Storages.ContainsKey(storageIndex))
            {
                return;
            }

            State.Storages[storageIndex].Resize(newSize);
        }

        protected override void AfterSetState()
        {
            
        }

        protected override void MakeDefaultStateProtected()
        {
            State = new StoragesModuleState()
            {
                Storages = new Dictionary<int, GameItemStorage>()
            };
        }
        /// <summary>
        /// Ids 0 and 1 map to the inventory and equipment modules. Any other id must be registered,
        /// or the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        internal IStorage GetById(int id)
        {
            if(id==0)
                return _playerInventoryModule;
            if (id == 1)
                return SharedLogic.Get<EquipmentModule>();

            return State.Storages[id];
        }

        [SharedLogicCommand]
        internal void Separate(int storageIndex, int index)
        {
            IStorage storage = GetById(storageIndex);
            storage.Separate(index);
        }

        [SharedLogicCommand]
        internal void Remove(int storageIndex, string id, int count)
        {
            IStorage storage = GetById(storageIndex);
            storage.Remove(id,count);
        }


        [SharedLogicCommand]
        internal void TakeAllFromToPlayerInventory(int storgaindex)
        {
            // Taking from the player inventory into itself is skipped.
            if (storgaindex == 0)
                return;

            IStorage storage = GetById(storgaindex);

            //1 - put everithing to playeInventory
            IStorage playerInventory = GetById(0);
            bool result = true;
            bool canTake = true;

            // Passes repeat while the previous pass moved something and the storage still held a
            // non-empty stack. They stop once the inventory accepts nothing more or the storage is
            // empty.
            while (result && canTake)
            {
                result = false;
                canTake = false;

                for (int i = 0; i < storage.GetMaxCapacity(); i++)
                {
                    var stack = storage.GetAt(i);

                    if (stack.IsEmpty())
                        continue;
                    canTake = true;
                    // Each item with StackSize 1 needs its own free inventory slot and is copied
                    // with count 1 plus its collected count and durability. If no slot is free,
                    // the stack stays where it is.
                    if (stack.Item.StackSize == 1)
                    {
                        int targetindx = playerInventory.GetFreeStackIndex();
                        if (targetindx != -1)
                        {
                            playerInventory.SetAt(targetindx, stack.ItemId, 1, stack.CollectedCount, stack.Durability);
                            result = true;
                            ((IGameItemStackInternal)stack).Clear();
                        }
                    }
                    else
                    {
                        // Add returns how many items it accepted, and that many are removed from
                        // the source: a stack of 10 with room for 6 leaves 4 behind. The accepted
                        // count is cast to byte for RemoveCount.
                        int itemsAdded = playerInventory.Add(stack.ItemId, stack.Count, stack.CollectedCount);
                        if (itemsAdded > 0)
                        {
                            ((IGameItemStackInternal)stack).RemoveCount((byte)itemsAdded);
                            if (stack.Count == 0)
                            {
                                ((IGameItemStackInternal)stack).Clear();
                            }
                            result = true;
                        }
                    }
                }
            }

            // Only the source storage is notified here.
            storage.InvokeChange();
        }

        [SharedLogicCommand]
        internal void TakeAllFromConcreteStackToPlayerInventory(int storgaindex,int stackIndex)
        {
            if (storgaindex == 0)
                return;

            IStorage storage = GetById(storgaindex);

            //1 - put everithing to playeInventory
            IStorage playerInventory = GetById(0);



            // Works like the take-all command but for a single slot, in one pass.
            var stack = storage.GetAt(stackIndex);

            if (stack.IsEmpty())
                return;


            if (stack.Item.StackSize == 1)
                {
                    int targetindx = playerInventory.GetFreeStackIndex();
                    if (targetindx != -1)
                    {
                        playerInventory.SetAt(targetindx, stack.ItemId, 1, stack.CollectedCount, stack.Durability);
                        ((IGameItemStackInternal)stack).Clear();
                    }
                }
                else
                {
                        int itemsAdded = playerInventory.Add(stack.ItemId,  stack.Count,  stack.CollectedCount);
                        if (itemsAdded > 0)
                        {
                            ((IGameItemStackInternal)stack).RemoveCount((byte)itemsAdded);
                            if (stack.Count == 0)
                            {
                                ((IGameItemStackInternal)stack).Clear();
                            }
                        }
                }
            
            storage.InvokeChange();
        }

        public int Count(int storageIndex,string id)
        {
            IStorage storage = GetById(storageIndex);
            return storage.Count(id);
        }

        public void SubscribeToChange(Action onUpdate, int storageId)
        {
            // Registration goes straight to the resolved storage, so it works for ids 0 and 1 as
            // well as for registered storages.
            GetById(storageId).AddListener(onUpdate);
        }

        public void UnsubscribeToChange(Action onUpdate, int storageId)
        {
            GetById(storageId).RemoveListener(onUpdate);
        }

        public bool Contains(int storageIndex)
        {
            // Reports only registered storages, so ids 0 and 1 give false.
            return State.Storages.ContainsKey(storageIndex);
        }

        [SharedLogicCommand]
        internal void AddFrom(int fromIndex, int toIndex, int indexOfStack)
        {
            IStorage from = GetById(fromIndex);
            IStorage to = GetById(toIndex);
            var stack = from.GetAt(indexOfStack);
            int addded=0;
            // Stackable items move by count into whatever room the target has, and the source slot
            // is removed once it is drained.
            if (stack.Item.StackSize > 1)
            {
                addded = to.Add(stack.ItemId, stack.Count, stack.CollectedCount);
                ((IGameItemStackInternal)stack).RemoveCount((byte)addded);
                if(stack.Count == 0)
                {
                    from.RemoveAt(indexOfStack);
                }
            }
            else
            {
                // An item with StackSize 1 goes into the target's first free slot through Swap,
                // which also fires change events for both storages.
                int freeStackIndx = to.GetFreeStackIndex();
                if(freeStackIndx != -1)
                {
                    Swap(fromIndex, toIndex, indexOfStack, freeStackIndx);
                        addded = 1;
                }
            }

            // The source is notified only when something moved; after a Swap this adds one more
            // notification.
            if(addded!=0)
            from.InvokeChange();
        }

        internal bool IsEmpty(int inventoryId)
        {
            if (!State.Storages.ContainsKey(inventoryId))
                return true;

            // Returns true for an id not in the dictionary; otherwise returns true only when every
            // stack is empty.
            for (int i = 0; i < State.Storages[inventoryId].Stacks.Count; i++)
            {
                var stack = State.Storages[inventoryId].Stacks[i];

                if (!stack.IsEmpty())
                    return false;
            }

            return true;
        }
    }
}
