/*
 * Keeps containers keyed by a state value and shows one at a time; each container turns its
 * GameObjects and the enabled flag of its components on or off together. Switch turns the current
 * container off and the new state's container on, while SetupInitialState turns every container
 * off and then forces the switch.
 */
using System;
using System.Collections.Generic;

namespace GALMEZA
{
    [Serializable]
    public class SwapContainer<T>
    {
        public T State => _state;

        [UnityEngine.SerializeField] private T _state;
        [UnityEngine.SerializeField] private UnityEngine.GameObject[] _objects;
        [UnityEngine.SerializeField] private UnityEngine.MonoBehaviour[] _components;

        public void SetActive(bool isActive)
        {
            foreach (var i in _objects)
                i.SetActive(isActive);

            foreach (var i in _components)
                i.enabled = isActive;
        }
    }

    public class SwapManager<T>
    {
        public IEnumerable<SwapContainer<T>> Items => _items.Values;

        public SwapContainer<T> ActiveContainer => _activeContainer;

        public T CurrentState => _activeContainer != null ? _activeContainer.State : default;

        private Dictionary<T, SwapContainer<T>> _items;
        private SwapContainer<T> _activeContainer;

        public SwapManager() : this(null)
        {
        }

        public SwapManager(List<SwapContainer<T>> items)
        {
            _items = new Dictionary<T, SwapContainer<T>>();

            // Dictionary.Add throws on a repeated state, so each state may belong to one container
            // only.
            if (items != null)
            {
                foreach (var item in items)
                    _items.Add(item.State, item);
            }
        }

        public void SetupInitialState(T state)
        {
            foreach (var item in _items)
                item.Value.SetActive(false);

            Switch(state, true);
        }

        public void AddItem(SwapContainer<T> newItem)
        {
            _items.Add(newItem.State, newItem);
        }

        /// <summary>
        /// Removing the active state's entry leaves that container active and still current.
        /// </summary>
        public void RemoveItem(T state)
        {
            _items.Remove(state);
        }

        public void Switch(T newState, bool forceSwitch = false)
        {
            // With nothing active, CurrentState is default(T), so an unforced Switch to the
            // default value, such as an enum's zero member, is ignored.
            if (!forceSwitch && CurrentState.Equals(newState))
                return;

            if (_activeContainer != null)
            {
                if (!forceSwitch && _activeContainer.State.Equals(newState))
                    return;

                _activeContainer.SetActive(false);
            }

            // An unknown state leaves the previous container turned off but still recorded as
            // active, so CurrentState keeps reporting the old state.
            if (_items.TryGetValue(newState, out var container))
            {
                _activeContainer = container;
                _activeContainer.SetActive(true);
            }
        }
    }
}
