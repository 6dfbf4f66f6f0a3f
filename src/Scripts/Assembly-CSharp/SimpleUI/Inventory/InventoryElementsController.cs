/*
 * Init is the only way in: it calls Clear to detach the previous storage and destroy its elements,
 * subscribes OnStorageChange, then builds one element per stack. A change that keeps the stack
 * count redraws each element in place, while a different count rebuilds the whole list through
 * Init. Clear is the only place the handler is unsubscribed, so call it before dropping the
 * controller.
 */
using System.Collections.Generic;
using UI.Data;
using UnityEngine;

namespace SimpleUI.Inventory
{
    // Lays out one element per stack of a storage and redraws them as the storage changes.
    public class InventoryElementsController : MonoBehaviour
    {
        /// <summary>
        /// Kept in stack order: the element at position i was set up for stack i.
        /// </summary>
        private readonly List<InventoryElement> _elements = new List<InventoryElement>();
        private InventoryStorage _storage;
        private InventoryView _view;

        public void Init(InventoryStorage storage, Transform dragRoot, InventoryView view)
        {
            Clear();
            _storage = storage;
            _view = view;
            _storage.Subscribe(OnStorageChange);
            Build();
        }

        public void Clear()
        {
            if (_storage != null)
            {
                _storage.Unsubscribe(OnStorageChange);
                _storage = null;
            }

            foreach (InventoryElement element in _elements)
            {
                Destroy(element.gameObject);
            }

            _elements.Clear();
        }

        public void DeselectAllAtThis()
        {
            foreach (InventoryElement element in _elements)
            {
                element.SetSelected(false);
            }
        }

        // The first element holding the item, or null.
        public InventoryElement Find(string itemId)
        {
            foreach (InventoryElement element in _elements)
            {
                if (element.Item != null && element.Item.Id == itemId)
                {
                    return element;
                }
            }

            return null;
        }

        private void Build()
        {
            // The equipment storage gets EquipmentSlot prefabs, and every other storage gets the
            // generic element.
            InventoryElement prefab = _storage.Id == InventoryStorage.EquipmentId
                ? Resources.Load<EquipmentSlot>("UI/EquipmentSlot")
                : Resources.Load<InventoryElement>("UI/InventoryElement");
            int count = _storage.GetAllElements().Count;
            for (int i = 0; i < count; i++)
            {
                InventoryElement element = Instantiate(prefab, transform);
                element.Setup(_storage.Id, i, _view);
                _elements.Add(element);
            }
        }

        private void OnStorageChange()
        {
            // Guards a call that arrives after Clear has dropped the storage.
            if (_storage == null)
            {
                return;
            }

            // A bag changes the capacity of the player's inventory.
            if (_storage.GetAllElements().Count != _elements.Count)
            {
                // Init reads the storage before Clear nulls the field, so it rebuilds for the same
                // storage: 20 elements over 25 stacks become 25.
                Init(_storage, null, _view);
                return;
            }

            foreach (InventoryElement element in _elements)
            {
                element.Redraw();
            }
        }
    }
}
