/*
 * A resizable row of item stacks, of which only the list is serialized, under MessagePack key 0.
 * Add tops up partly filled stacks of the same item before filling empty slots from the front,
 * Remove drains from the last stack backwards, and Separate splits a stack into the first free
 * slot. SetAt, Resize and a silenced RemoveAt raise no event, which leaves InvokeChange to the
 * caller.
 */
using System;
using System.Collections.Generic;
using MessagePack;
using SharedLogic.ConcreteSharedLogic.Items;

namespace ConcreteSharedLogic.src.Items
{
    [MessagePackObject]
    public class GameItemStorage : IStorage
    {
        [Key(0)]
        public List<GameItemsStack> Stacks;

        /// <summary>
        /// Starts as a no-op, so InvokeChange needs no null check, even after every listener is
        /// removed.
        /// </summary>
        private Action _onChange = () => { };

        public static GameItemStorage CreateByCapacity(int capacity)
        {
            var storage = new GameItemStorage { Stacks = new List<GameItemsStack>(capacity) };
            // The list capacity only reserves room; Resize adds the empty stacks, so a capacity of
            // 20 gives 20 empty slots.
            storage.Resize(capacity);
            return storage;
        }

        public void Resize(int newSize)
        {
            while (Stacks.Count < newSize)
            {
                Stacks.Add(new GameItemsStack());
            }

            // Shrinking cuts from the end with no change event: going from 25 down to 20 drops
            // stacks 20 to 24 along with their items.
            if (Stacks.Count > newSize)
            {
                Stacks.RemoveRange(newSize, Stacks.Count - newSize);
            }
        }

        public List<GameItemsStack> GetAllElements()
        {
            return Stacks;
        }

        public GameItemsStack GetAt(int index)
        {
            return Stacks[index];
        }

        public void SetAt(int index, string itemId, int count, byte collectedCount, float durability)
        {
            ((IGameItemStackInternal)Stacks[index]).Set(itemId, count, collectedCount, durability);
        }

        public void RemoveAt(int index, bool silence = false)
        {
            ((IGameItemStackInternal)Stacks[index]).Clear();
            if (!silence)
            {
                InvokeChange();
            }
        }

        public void RemoveOneAt(int index)
        {
            var stack = Stacks[index];
            if (stack.IsEmpty())
            {
                return;
            }

            ((IGameItemStackInternal)stack).RemoveOne();
            if (stack.Count == 0)
            {
                ((IGameItemStackInternal)stack).Clear();
            }

            InvokeChange();
        }

        public int Add(string itemId, int count, byte collectedCount = 0, float durabilityMult = 1.0f)
        {
            var item = Definitions.Get<GameItem>(itemId);
            // Stack size is clamped to the range 1 to 255: a StackSize of 0 acts as 1, and 500
            // acts as 255.
            var stackSize = Math.Max(1, Math.Min(item.StackSize, byte.MaxValue));
            var durable = item as IDurabityble;
            // Only new stacks get this durability; topped-up stacks keep their own.
            var durability = durable != null ? durable.GetDurability() * durabilityMult : 0;
            var added = 0;

            // Items that stack to 1 skip topping up and go one per free slot.
            if (stackSize > 1)
            {
                foreach (var stack in Stacks)
                {
                    if (added == count)
                    {
                        break;
                    }

                    if (stack.IsEmpty() || stack.ItemId != itemId || stack.Count >= stackSize)
                    {
                        continue;
                    }

                    var put = Math.Min(stackSize - stack.Count, count - added);
                    // Collected counts go with the first items placed. With a stack size of 10, a
                    // stack of 7, and 8 added with 5 collected, 3 go here with 3 more collected,
                    // then a new stack of 5 takes the other 2.
                    var collected = (byte)Math.Min(put, collectedCount);
                    collectedCount -= collected;
                    ((IGameItemStackInternal)stack).Set(itemId, stack.Count + put, (byte)(stack.CollectedCount + collected), stack.Durability);
                    added += put;
                }
            }

            while (added < count)
            {
                var index = GetFreeStackIndex();
                if (index == -1)
                {
                    // When no free stack is left, the rest is not added and the return value falls
                    // short of count.
                    break;
                }

                var put = Math.Min(stackSize, count - added);
                var collected = (byte)Math.Min(put, collectedCount);
                collectedCount -= collected;
                SetAt(index, itemId, put, collected, durability);
                added += put;
            }

            if (added > 0)
            {
                InvokeChange();
            }

            return added;
        }

        public void Remove(string itemId, int count)
        {
            // Walks backwards, so later stacks empty first; asking for more than is held removes
            // what there is and still notifies.
            for (var i = Stacks.Count - 1; i >= 0 && count > 0; i--)
            {
                var stack = Stacks[i];
                if (stack.IsEmpty() || stack.ItemId != itemId)
                {
                    continue;
                }

                var taken = Math.Min(count, stack.Count);
                ((IGameItemStackInternal)stack).RemoveCount((byte)taken);
                if (stack.Count == 0)
                {
                    ((IGameItemStackInternal)stack).Clear();
                }

                count -= taken;
            }

            InvokeChange();
        }

        public int Count(string itemId)
        {
            var count = 0;
            foreach (var stack in Stacks)
            {
                if (!stack.IsEmpty() && stack.ItemId == itemId)
                {
                    count += stack.Count;
                }
            }

            return count;
        }

        public int GetFreeStacksCount()
        {
            var count = 0;
            foreach (var stack in Stacks)
            {
                if (stack.IsEmpty())
                {
                    count++;
                }
            }

            return count;
        }

        public int GetFreeStackIndex()
        {
            for (var i = 0; i < Stacks.Count; i++)
            {
                if (Stacks[i].IsEmpty())
                {
                    return i;
                }
            }

            // A result of -1 means the storage is full; Add and Separate stop on it.
            return -1;
        }

        public int GetMaxCapacity()
        {
            return Stacks.Count;
        }

        public void Separate(int index)
        {
            var stack = Stacks[index];
            // A split needs at least 2 items and a free slot; otherwise nothing happens and no
            // event fires.
            if (stack.IsEmpty() || stack.Count < 2)
            {
                return;
            }

            var freeIndex = GetFreeStackIndex();
            if (freeIndex == -1)
            {
                return;
            }

            // The new stack gets the smaller half and takes its collected count first: 7 items
            // with 5 collected become 3 (3 collected) in the free slot and 4 (2 collected) here,
            // with durability copied to both.
            var half = stack.Count / 2;
            var collected = (byte)Math.Min(half, stack.CollectedCount);
            SetAt(freeIndex, stack.ItemId, half, collected, stack.Durability);
            ((IGameItemStackInternal)stack).Set(stack.ItemId, stack.Count - half, (byte)(stack.CollectedCount - collected), stack.Durability);
            InvokeChange();
        }

        public void InvokeChange()
        {
            _onChange();
        }

        public void AddListener(Action onChange)
        {
            _onChange += onChange;
        }

        public void RemoveListener(Action onChange)
        {
            _onChange -= onChange;
        }
    }
}
