/*
 * Stores an object's stats as string-keyed values in a GALMEZA.PropertyContainer and exposes them
 * through the IPropertyContainer interface. Awake creates the container and fills it from config
 * values when _useConfig is set. Otherwise it fills it from the serialized _defaultStats list,
 * whose values are stored as strings. Reads and removals pass straight to the container.
 * SetProperty also raises OnValueChanged with the changed key so listeners can react.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Stats
{
    /// <summary>
    /// UnityEvent that carries the changed key; it is marked Serializable so it can be wired in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class ValueChangedEvent : UnityEvent<string>
    {
    }

    public partial class GameStats : MonoBehaviour, GALMEZA.IPropertyContainer
    {
        [SerializeField]
        [Header("This is for debug purposes")]
        private bool _useConfig;

        [SerializeField]
        [Item]
        private string _gameID;

        [SerializeField]
        private List<StatsContainer> _defaultStats;

        [Serializable]
        internal class StatsContainer
        {
            [Aspect]
            public string ID;
            public string Value;
        }

        private GALMEZA.PropertyContainer _stats;
        public ValueChangedEvent OnValueChanged;
        public IEnumerable<KeyValuePair<string, object>> Properties => _stats.Properties;

        /// <summary>
        /// Writes each ID/Value pair directly into _stats, bypassing SetProperty, so OnValueChanged
        /// is not raised for defaults.
        /// </summary>
        public void SetDefault()
        {
            foreach (var def in _defaultStats)
                _stats.SetProperty(def.ID, def.Value);
        }

        private void Awake()
        {
            // Every accessor below dereferences _stats, so they all depend on this Awake having
            // run first.
            _stats = new GALMEZA.PropertyContainer();
            
            if (_useConfig)
            {
                FetchConfigValues();
            }
            else
            {
                SetDefault();
            }
        }

        #region IPropertyContainer

        public bool ContainsProperty(string key)
        {
            return _stats.ContainsProperty(key);
        }

        public T GetProperty<T>(string key)
        {
            return _stats.GetProperty<T>(key);
        }

        public void RemoveProperty(string key)
        {
            _stats.RemoveProperty(key);
        }

        public void SetProperty(string key, object value)
        {
            _stats.SetProperty(key, value);
            // Raised after the write, so a listener that reads the key gets the new value.
            OnValueChanged.Invoke(key);
        }
        #endregion
    }
}
