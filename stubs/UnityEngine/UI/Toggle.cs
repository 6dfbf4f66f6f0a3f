// Stand-in for the Unity engine: UnityEngine.UI.Toggle.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : Selectable
    {
        private bool _isOn;
        private ToggleGroup _group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null)
                {
                    _group.UnregisterToggle(this);
                }
                _group = value;
                if (_group != null)
                {
                    _group.RegisterToggle(this);
                    if (_isOn)
                    {
                        _group.NotifyToggleOn(this);
                    }
                }
            }
        }

        // Setting a new value raises onValueChanged; in a group, turning one on turns the others off, and
        // the last one on stays on.
        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        // As in Unity, an enabled toggle is a member of its group and a disabled one is not.
        private void OnEnable()
        {
            if (_group != null)
            {
                _group.RegisterToggle(this);
                if (_isOn)
                {
                    _group.NotifyToggleOn(this);
                }
            }
        }

        private void OnDisable()
        {
            if (_group != null)
            {
                _group.UnregisterToggle(this);
            }
        }

        internal void Set(bool value, bool sendCallback)
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (_group != null)
            {
                if (_isOn || !_group.AnyTogglesOn())
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
            }
            if (sendCallback)
            {
                onValueChanged.Invoke(_isOn);
            }
        }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }
}
