/*
 * Shows one toast text at a time on a panel and hides it after three seconds through Unity's
 * Invoke. The static instance is whichever controller ran Awake last, and LocalizeAndSet looks up
 * a tip by key before showing it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core.UI
{
    /// <summary>
    /// The older game's tips: a short text over the game that goes away after a while.
    /// </summary>
    public class TipsController : MonoBehaviour
    {
        private const float TOAST_TIME = 3f;

        public static TipsController instance;

        [SerializeField] private GameObject panel;
        [SerializeField] private Text tipText;

        public static TipsController Instance
        {
            get { return instance; }
        }

        private void Awake()
        {
            instance = this;
        }

        public void SetTip(string text, TipType type = TipType.Toast)
        {
            tipText.text = text;
            panel.SetActive(true);
            // Cancelling the pending Hide restarts the timer. A tip shown 2 seconds after another
            // still stays its full 3 seconds.
            CancelInvoke();
            Invoke("Hide", TOAST_TIME);
        }

        public void LocalizeAndSet(string key)
        {
            SetTip(Localization.GetTip(key));
        }

        private void Hide()
        {
            panel.SetActive(false);
        }
    }
}
