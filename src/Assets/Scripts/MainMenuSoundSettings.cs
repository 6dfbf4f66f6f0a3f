/*
 * Applies the saved sound setting to one main-menu AudioSource. On Start it reads the stored
 * settings and sets the volume to full or silent. The static accessor finds the component in the
 * scene on first use and caches it.
 */
using UnityEngine;

public class MainMenuSoundSettings : MonoBehaviour 
{
    // <summary>
    /// instance
    /// </summary> 
    static MainMenuSoundSettings instance;
    public static MainMenuSoundSettings Instance
    {
        get
        {
            if (!instance)
            {
                instance = FindObjectOfType<MainMenuSoundSettings>();
            }
            return instance;
        }
    }
    [SerializeField] AudioSource audioSource;
    void Start()
    {
        SetupSettings();
    }
    public void SetupSettings()
    {
        // Any exception while reading the settings is swallowed, and the volume keeps its current
        // value.
        try
        {
            Debug.Log("SetupSettings");

            SettingsSerializable ss = SaveLoadSetting.GetSettings();

            MainMenuSoundSettings.Instance.SetSound(ss.Sound);
        }
        catch { }
    }
    public void SetSound(bool enable)
    {
        audioSource.volume = enable ? 1 : 0;
    }
}
