/*
 * Reads the given toggle's isOn each time SetSprite is called and puts the matching sprite on the
 * image; it keeps no state of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// Shows a toggle's on or off sprite.
    /// </summary>
    public class ToggleSpriteSwap : MonoBehaviour
    {
        [SerializeField]
        private Image _image;

        [SerializeField]
        private Sprite _onSprite;

        [SerializeField]
        private Sprite _offSprite;

        public void SetSprite(Toggle toggle)
        {
            _image.sprite = toggle.isOn ? _onSprite : _offSprite;
        }
    }
}
