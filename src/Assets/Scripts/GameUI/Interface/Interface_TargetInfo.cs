using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The older game's target panel: the health and kind of what the player last hit.
/// </summary>
public class Interface_TargetInfo : MonoBehaviour
{
    public static Interface_TargetInfo instance;

    [SerializeField] private GameObject panel;
    [SerializeField] private Image healthFill;
    [SerializeField] private Text targetName;

    private void Awake()
    {
        instance = this;
    }

    public void SetInto(float healthPercents, string targetType)
    {
        panel.SetActive(true);
        healthFill.fillAmount = healthPercents;
        targetName.text = targetType;
    }
}
