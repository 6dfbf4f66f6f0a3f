/*
 * List entry with an icon, a toggle and a count label. It also holds an id string that callers set
 * and read back.
 */
using TMPro;
using UnityEngine;
    using UnityEngine.UI;

    namespace SimpleUI
    {
        public class FurnUnitUI : MonoBehaviour
        {
            [SerializeField] private Image _mainIcon;
            [SerializeField] private Toggle _toggle;
            [SerializeField] private TextMeshProUGUI _textMeshPro;
            private string _id;
            
            public void SetCount(int count)
            {
                // Counts of 1 or less show nothing; 3 shows "3".
                _textMeshPro.text = count > 1 ? count.ToString() : string.Empty;
            }

            public void SetID(string id)
            {
                _id = id;
            }

            public void SetActive(bool state)
            {
                gameObject.SetActive(state);
            }

            public string GetID()
            {
                return _id;
            }
            
            public void Init(Sprite mainIcon)
            {
                _mainIcon.sprite = mainIcon;
            }

            public Toggle GetToggle()
            {
                return _toggle;
            }
        }
    }
