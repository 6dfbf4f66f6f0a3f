/*
 * Fills a resource cell's counter and rarity badge, hiding the badge when the rarity sprite is
 * null; the three-argument overload sets the icon first.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResourceUIElement : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Image _rarityIcon;
    [SerializeField] private TextMeshProUGUI _counter;

    public void Init(Sprite icon, string counter, Sprite rarityIcon)
    {
        _icon.sprite = icon;
        Init(counter, rarityIcon);
    }

    public void Init(string counter, Sprite rarityIcon)
    {
        _counter.text = counter;
        _rarityIcon.gameObject.SetActive(rarityIcon != null);
        _rarityIcon.sprite = rarityIcon;
    }
}
