/*
 * Shows the icon and label of the object picked for deletion. It starts with no icon and the
 * localized "not selected" text.
 */
using Core.Character;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class DeleteUnitUI : MonoBehaviour
    {
        [SerializeField] private Image _mainIcon;
        [SerializeField] private TextMeshProUGUI _textLabel;
        
        private void Start()
        {
            Init(null, GameLocalization.Localize("delete_object_not_selected_key"));
        }
        
        public void Init(Sprite icon, string label)
        {
            _mainIcon.sprite = icon;
            // A null sprite gets a clear colour, so the Image draws nothing instead of a blank
            // white rectangle.
            _mainIcon.color = icon == null ? Color.clear : Color.white;
            _textLabel.text = label;
        }
    }
}
