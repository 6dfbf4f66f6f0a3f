using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The older game's attack button: it shows the weapon in hand and how worn it is; bare-handed, neither.
/// </summary>
public class Interface_AttackButton : MonoBehaviour
{
    public static Interface_AttackButton instance;

    [SerializeField] private Image icon;
    [SerializeField] private Image durabilityFill;

    private void Awake()
    {
        instance = this;
    }

    public void SetInfo(float durabilityPercents, Sprite weaponIcon)
    {
        icon.sprite = weaponIcon;
        icon.gameObject.SetActive(true);
        durabilityFill.fillAmount = durabilityPercents;
    }

    public void Disable()
    {
        icon.gameObject.SetActive(false);
        durabilityFill.fillAmount = 0f;
    }
}
