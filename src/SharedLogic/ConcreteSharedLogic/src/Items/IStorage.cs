/*
 * The stack-storage contract GameItemStorage implements: slots by index, items by id, and change
 * listeners; Add returns how many items fit.
 */
using System;
using System.Collections.Generic;
using SharedLogic.ConcreteSharedLogic.Items;

namespace ConcreteSharedLogic.src.Items
{
    public interface IStorage
    {
        List<GameItemsStack> GetAllElements();

        GameItemsStack GetAt(int index);

        void SetAt(int index, string itemId, int count, byte collectedCount, float durability);

        void RemoveAt(int index, bool silence = false);

        void RemoveOneAt(int index);

        /// <summary>
        /// When called through IStorage, these defaults apply whatever defaults an implementer
        /// declares.
        /// </summary>
        int Add(string itemId, int count, byte collectedCount = 0, float durabilityMult = 1.0f);

        void Remove(string itemId, int count);

        int Count(string itemId);

        int GetFreeStacksCount();

        int GetFreeStackIndex();

        int GetMaxCapacity();

        void Separate(int index);

        void InvokeChange();

        void AddListener(Action onChange);

        void RemoveListener(Action onChange);
    }
}
