/*
 * The last SettingsController to awake becomes the static Instance. ForceLow is kept in
 * PlayerPrefs as 1 or 0 and reads as false when it was never set.
 */
using UnityEngine;

namespace GameSettings
{
    /// <summary>
    /// The older game's settings: the player's cameras, the settings dialog and the low-quality switch.
    /// </summary>
    public class SettingsController : MonoBehaviour
    {
        private const string FORCE_LOW_KEY = "ForceLow";

        public static SettingsController Instance;

        public Camera TPCamera;
        public Camera FPCamera;

        [SerializeField] private GameObject dialog;

        public static bool ForceLow
        {
            get { return PlayerPrefs.GetInt(FORCE_LOW_KEY, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(FORCE_LOW_KEY, value ? 1 : 0);
                // Turning it on drops to quality level 0 at once; turning it off only stores the
                // flag and leaves the quality as it is.
                if (value)
                {
                    QualitySettings.SetQualityLevel(0);
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        public void SetCamerasEnable(bool state)
        {
            TPCamera.enabled = state;
            FPCamera.enabled = state;
        }

        public void OpenDialog()
        {
            dialog.SetActive(true);
        }
    }
}
