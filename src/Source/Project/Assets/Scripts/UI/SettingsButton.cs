/*
 * On Start, wires the settings button to open SettingsUI, report the opening with the player's
 * current level and scene, and play a click sound, in that order.
 */
using UnityEngine;
using UnityEngine.UI;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.Modules;
using Anal;
using DarkTonic.MasterAudio;

namespace SimpleUI
{
    public class SettingsButton : MonoBehaviour
    {
        [SerializeField] private Button _button;

        private void Start()
        {
            // Cleared first so that no earlier runtime listeners run alongside these three.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => SingletonMonoBehaviour<SimpleUI>.Instance.Show<SettingsUI>());
            _button.onClick.AddListener(OnSettingsOpenSendAnalitick);
            _button.onClick.AddListener(PlayGUISound);
        }

        private void OnSettingsOpenSendAnalitick()
        {
            int lvl = SingletonMonoBehaviour<UnitySharedLogic>.Instance.SharedLogic.Get<ExperienceModule>().GetLvl();
            AnalManager.OnSettingsOpen(lvl, SceneNames.CurrentScene);
        }

        private void PlayGUISound()
        {
            MasterAudio.PlaySound("GUI (1)");
        }
    }
}
