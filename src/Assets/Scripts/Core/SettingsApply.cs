/*
 * On Start, points the Button on this object or its nearest parent at
 * SettingsController.ApplySettings.
 */
using Networking;
using Core.Settings;
using UnityEngine;
using UnityEngine.UI;

public class SettingsApply : MonoBehaviour
{
    private Button _applyButton;
    void Start()
    {
        // Clears listeners added from script first; listeners assigned in the Inspector are kept.
        GetComponentInParent<Button>().onClick.RemoveAllListeners();
        GetComponentInParent<Button>().onClick.AddListener(SettingsController.ApplySettings);
    }
}
