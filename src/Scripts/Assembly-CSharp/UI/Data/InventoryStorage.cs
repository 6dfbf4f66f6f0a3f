/*
 * Wraps one storage id, so UI code reads its stacks and subscribes to its changes by id alone.
 */
using System;
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using SharedLogic.ConcreteSharedLogic.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace UI.Data
{
    // One storage of the StoragesModule as the inventory screen shows it: 0 is the player's inventory, 1 the equipment, the others boxes.
    public class InventoryStorage
    {
        public const int PlayerInventoryId = 0;
        public const int EquipmentId = 1;

        public readonly int Id;

        public InventoryStorage(int id)
        {
            Id = id;
        }

        /// <summary>
        /// Looked up on every call, so the core must be initialized before any method here runs.
        /// </summary>
        private static StoragesModule Storages
        {
            get { return UnitySharedLogic.Instance.SharedLogic.Get<StoragesModule>(); }
        }

        public List<GameItemsStack> GetAllElements()
        {
            return Storages.GetAllElements(Id);
        }

        public void Subscribe(Action onChange)
        {
            // Changes are subscribed under this id; Unsubscribe must get the same handler to
            // remove it.
            Storages.SubscribeToChange(onChange, Id);
        }

        public void Unsubscribe(Action onChange)
        {
            Storages.UnsubscribeToChange(onChange, Id);
        }
    }
}
