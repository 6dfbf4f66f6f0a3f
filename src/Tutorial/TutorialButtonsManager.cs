/*
 * Lets the tutorial find UI buttons by name and hide, show, reset or spotlight them. Each
 * ButtonUnit captures every Image and TextMeshProUGUI under its container, together with their
 * state at that moment. Later resets restore that captured state. Awake initialises all units, and
 * every other entry point calls Init again, which returns at once after the first run. The
 * baseline is therefore whatever the buttons looked like when they were first captured.
 * Spotlighting goes through the ModalBlockerUI of the SimpleUI singleton.
 */
using SimpleUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SingletonMonoBehaviour<SimpleUI.SimpleUI>;

namespace Tutorial
{
    public class TutorialButtonsManager : MonoBehaviour
    {
        /// <summary>
        /// Units are set in the inspector, and name lookups search them in this order.
        /// </summary>
        [SerializeField]
        private ButtonUnit[] _buttonUnits;

        private void Awake()
        {
            InitAllButtons();
        }

        public void InitAllButtons()
        {
            for(int i = 0; i < _buttonUnits.Length; i++)
            {
                _buttonUnits[i].Init();
            }
        }

        /// <summary>
        /// Init runs first so each unit's image and text lists exist even if this is called before
        /// Awake.
        /// </summary>
        public void DisableAllButtons()
        {
            for (int i = 0; i < _buttonUnits.Length; i++)
            {
                _buttonUnits[i].Init();
                _buttonUnits[i].DisableButton();
            }
        }

        public void EnableAllButtons()
        {
            for (int i = 0; i < _buttonUnits.Length; i++)
            {
                _buttonUnits[i].Init();
                _buttonUnits[i].EnableButton();
            }
        }


        /// <summary>
        /// Restores every unit's captured look and also hides the modal blocker, which ends any
        /// spotlight.
        /// </summary>
        public void SetToStartingStateAllButtons()
        {
            for (int i = 0; i < _buttonUnits.Length; i++)
            {
                _buttonUnits[i].Init();
                _buttonUnits[i].SetToStartingState();
            }

            SimpleUI.SimpleUI.Instance.Hide<ModalBlockerUI>();

        }

        /// <summary>
        /// Unknown names are ignored silently, as in the other per-name methods below.
        /// </summary>
        public void DisableButton(string btnName)
        {
            var unit = GetCorrectButtonUnit(btnName);
            if (unit == null) return;

            unit.DisableButton();
        } 
        
        public void EnableButton(string btnName)
        {
            var unit = GetCorrectButtonUnit(btnName);
            if (unit == null) return;

            unit.EnableButton();
        }

        public void SetToStartingStateButton(string btnName)
        {
            var unit = GetCorrectButtonUnit(btnName);
            if (unit == null) return;

            unit.SetToStartingState();
        }

        public void SetActiveOfButton(string btnName, bool state)
        {
            var unit = GetCorrectButtonUnit(btnName);
            if (unit == null) return;

            unit.SetActiveOfButton(state);
        }

        /// <summary>
        /// Shows the modal blocker and opens its hole over the named button's RectTransform,
        /// passing koeff through unchanged. Instance is SimpleUI.SimpleUI's singleton through the
        /// static using.
        /// </summary>
        public void ActiveButtonOn(string btnName, float koeff = 1f)
        {
            Instance.Show<ModalBlockerUI>();
            Instance.Get<ModalBlockerUI>().ActivateHole(GetCorrectButtonUnit(btnName).GetButtonRect(), koeff);
        }

        public void ActiveButtonOff()
        {
            Instance.Hide<ModalBlockerUI>();
        }

        public GameObject GetButtonObj(string btnName)
        {
            var unit = GetCorrectButtonUnit(btnName);
            return unit == null ? null : unit.GetButtonObj();
        }

        /// <summary>
        /// Searches in order for an exact, case-sensitive name. The first match wins if names
        /// repeat, and null means no match. The unit found is initialised before it is returned.
        /// </summary>
        private ButtonUnit GetCorrectButtonUnit(string btnName)
        {
            for (int i = 0; i < _buttonUnits.Length; i++)
            {
                if (_buttonUnits[i].IsCorrectButton(btnName))
                {
                    _buttonUnits[i].Init();
                    return _buttonUnits[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Pairs a lookup name with a button container from the inspector. The image and text
        /// wrappers are built at runtime and are not serialised.
        /// </summary>
        [System.Serializable]
        private class ButtonUnit
        {
            [SerializeField]
            private string _name;
            [SerializeField]
            private GameObject _mainButtonContainer;
            private ImageUnit[] _imageUnits;
            private TextUnit[] _textUnits;

            /// <summary>
            /// Ensures the component search and baseline capture happen once per unit.
            /// </summary>
            private bool _initComplete;
            private RectTransform _rect;

            public void Init()
            {   
                if(_initComplete) return;

                // Includes inactive children, so hidden parts of the button are captured and
                // controlled too.
                var imageUnitsToEdit = _mainButtonContainer.GetComponentsInChildren<Image>(true);
                _imageUnits = new ImageUnit[imageUnitsToEdit.Length];

                for(int i = 0; i < _imageUnits.Length; i++)
                {
                    _imageUnits[i] = new ImageUnit(imageUnitsToEdit[i]);
                }

                var textUnitsToEdit = _mainButtonContainer.GetComponentsInChildren<TextMeshProUGUI>(true);
                _textUnits = new TextUnit[textUnitsToEdit.Length];

                for (int i = 0; i < _textUnits.Length; i++)
                {
                    _textUnits[i] = new TextUnit(textUnitsToEdit[i]);
                }

                // Cached for spotlight placement, and null if the container has no RectTransform.
                _rect = _mainButtonContainer.GetComponent<RectTransform>();

                _initComplete = true;

            }

            public RectTransform GetButtonRect()
            {
                return _rect;
            }

            public GameObject GetButtonObj()
            {
                return _mainButtonContainer;
            }

            /// <summary>
            /// Changes visuals only: images stop drawing and catching clicks and text turns
            /// transparent, but the container stays active.
            /// </summary>
            public void DisableButton()
            {
                for (int i = 0; i < _imageUnits.Length; i++)
                {
                    _imageUnits[i].DisableImage();
                }

                for (int i = 0; i < _textUnits.Length; i++)
                {
                    _textUnits[i].DisableText();
                }
            }

            public void EnableButton()
            {
                for (int i = 0; i < _imageUnits.Length; i++)
                {
                    _imageUnits[i].EnableImage();
                }

                for (int i = 0; i < _textUnits.Length; i++)
                {
                    _textUnits[i].EnableText();
                }
            }

            /// <summary>
            /// Unlike EnableButton, this also restores image scales, and it puts back the captured
            /// visibility and raycast flags instead of forcing them on.
            /// </summary>
            public void SetToStartingState()
            {
                for (int i = 0; i < _imageUnits.Length; i++)
                {
                    _imageUnits[i].SetToStartingState();
                }

                for (int i = 0; i < _textUnits.Length; i++)
                {
                    _textUnits[i].SetToStartingState();
                }
            }

            public bool IsCorrectButton(string name)
            {
                return _name.Equals(name);
            }

            /// <summary>
            /// Toggles the whole container, independent of the per-image and per-text state.
            /// </summary>
            public void SetActiveOfButton(bool state)
            {
                _mainButtonContainer.SetActive(state);
            }

            /// <summary>
            /// Remembers one image's raycast flag, visibility and local scale at capture time.
            /// </summary>
            private class ImageUnit
            {
                private Image _image;
                private bool _startRaycastTarget;
                private bool _startImageVisibility;
                private Vector3 _startScale;

                public ImageUnit(Image image)
                {
                    _image = image;

                    _startRaycastTarget = _image.raycastTarget;
                    _startImageVisibility = image.enabled;
                    _startScale = image.transform.localScale;
                }

                /// <summary>
                /// Both flags change together so a hidden image cannot still take taps. The null
                /// test also catches images destroyed since capture.
                /// </summary>
                private void SetImage(bool state)
                {
                    if (_image == null) return;

                    _image.raycastTarget = state;
                    _image.enabled = state;
                }

                public void DisableImage()
                {
                    SetImage(false);
                }

                public void EnableImage()
                {
                    SetImage(true);
                }

                public void SetToStartingState()
                {
                    if (_image == null) return;

                    _image.raycastTarget = _startRaycastTarget;
                    _image.enabled = _startImageVisibility;
                    _image.transform.localScale = _startScale;
                }
            }

            /// <summary>
            /// Hides text by making its colour fully transparent, which leaves the layout
            /// untouched. Enabling restores the captured colour and overwrites any colour set
            /// elsewhere after capture.
            /// </summary>
            private class TextUnit
            {
                private TextMeshProUGUI _textMesh;
                private Color _startTextColor;

                public TextUnit(TextMeshProUGUI textMesh)
                {
                    _textMesh = textMesh;
                    _startTextColor = textMesh.color;
                }

                public void DisableText()
                {
                    _textMesh.color = Color.clear;
                }

                public void EnableText()
                {
                    SetToStartingState();
                }

                public void SetToStartingState()
                {
                    _textMesh.color = _startTextColor;
                }
            }
        }
    }
}
