/*
 * Binds a slider to one setting. It starts at the applied value, which is set before any listener
 * is added so nothing is written, and each move stores the pending preset and plays a click.
 */
using ConcreteSharedLogic.src;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Settings
{
    public class SettingsElement : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;

        [SerializeField]
        private SettingsController.SettingsType _type;

        private void Start()
        {
            _slider.value = SettingsController.GetSettingsByType(_type);
            _slider.onValueChanged.RemoveAllListeners();
            _slider.onValueChanged.AddListener((float f) => SettingsController.SetSettingsByType(_type, f));
            _slider.onValueChanged.AddListener((value) => PlayGUISound());
        }

        private void PlayGUISound()
        {
            MasterAudio.PlaySound("GUI (1)");
        }
    }
}
