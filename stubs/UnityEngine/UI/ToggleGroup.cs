// Stand-in for the Unity engine: UnityEngine.UI.ToggleGroup.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ToggleGroup, this one has no allowSwitchOff, so its toggles act as under
    /// Unity's default of false.
    /// </summary>
    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> _toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle)
        {
            if (!_toggles.Contains(toggle))
            {
                _toggles.Add(toggle);
            }
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle toggle in _toggles)
            {
                if (toggle != null && toggle.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            _toggles.Remove(toggle);
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
            {
                if (other != null && other != toggle)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
