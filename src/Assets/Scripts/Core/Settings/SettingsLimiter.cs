/*
 * Enables each listed component only when its required level is at or below the applied graphics
 * level; for example, a level 4 component stays off at level 3. The check runs on Awake and on
 * each settings event while the object is enabled.
 */
using UnityEngine;
using Core.Settings;

public class SettingsLimiter : MonoBehaviour
{
    [System.Serializable]
    class SettingObj
    {
        public Behaviour Component;
        [Range(0, 5)]
        public int SettingsLevel;
    }

    [SerializeField]
    SettingObj[] counter;

    void Awake()
    {
        UpdateSettings();
    }


    private void OnEnable()
    {
        SettingsController.onSettingsUpdated += UpdateSettings;
    }

    private void OnDisable()
    {
        SettingsController.onSettingsUpdated -= UpdateSettings;
    }

    void UpdateSettings()
    {
        for (int i = 0; i < counter.Length; i++)
        {
            counter[i].Component.enabled = counter[i].SettingsLevel <= SettingsController.GetSettingsByType(SettingsController.SettingsType.GlobalSettings);
        }
    }
}
