/*
 * Shows a tutorial caption box at a given position and sizes its background to the rendered text.
 * It hides the box whenever the settings UI is active.
 */
using TMPro;
using UnityEngine;

namespace Tutorial
{
    public class TutorialMessage : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _textMeshPro;
        [SerializeField]
        private RectTransform _background;
        [SerializeField]
        private RectTransform _mainParent;
        [SerializeField]
        private float _addedWidth = 25f;
        [SerializeField]
        private float _addedHeight = 25f;

        private void Update()
        {
            // Checked every frame, so the caption hides as soon as settings open and stays hidden
            // until Show is called again.
            if (SimpleUI.SimpleUI.Instance.GetOrCreate<SettingsUI>().gameObject.activeInHierarchy)
            {
                _mainParent.gameObject.SetActive(false);
            }
        }

        public void Show(string text, Vector3 pos)
        {
            _mainParent.gameObject.SetActive(true);
            _mainParent.position = pos;
            _textMeshPro.text = text;
            // Forces layout now so renderedWidth and renderedHeight describe the new text. Padding
            // is then added, so 200 by 40 text gives a 225 by 65 background.
            _textMeshPro.ForceMeshUpdate();
            _background.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _textMeshPro.renderedWidth + _addedWidth);
            _background.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _textMeshPro.renderedHeight + _addedHeight);
        }

        public void Hide()
        {
            _mainParent.gameObject.SetActive(false);
        }
    }
}
