/*
 * Plays a GUI sound through MasterAudio whenever any of the assigned toggles changes value,
 * whether it turns on or off.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class BuildCategoriesPanel : MonoBehaviour
    {
        [SerializeField] List<Toggle> _toggles;
        private void Start()
        {
            foreach (var toggle in _toggles)
            {
                toggle.onValueChanged.AddListener(value => { PlayGUISound(); });
            }
        }

        private void PlayGUISound()
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySound("GUI (1)");
        }
    }
}
