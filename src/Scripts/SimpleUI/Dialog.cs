/*
 * Modal dialog loaded from the "UI/Dialog" resource, with a title, text, optional icon, next and
 * close buttons and an optional background click. The static Show first destroys any current
 * dialog, then instantiates a new one, wires the callbacks and records the new one in both
 * _instance and Instance. While any Dialog is enabled, OnEnable and OnDisable set
 * FirstPersonControl.IsLockMove, and the Start coroutine fades the text group in.
 */
using System;
using System.Collections;
using Core.Character.FirstPersonHands;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class Dialog : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Button _nextButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private CanvasGroup _textGroup;
        [SerializeField] private Image _iconImage;
        [SerializeField] private GameObject _blockBackground;
        private Button _backgroundButton;

        /// <summary>
        /// DestroyCurrent and Show always set _instance and Instance together.
        /// </summary>
        private static Dialog _instance;
        
        public static Dialog Instance = null;
        
        /// <summary>
        /// This is the fade duration in seconds, not a rate: 5 means the text reaches full alpha
        /// after about 5 s.
        /// </summary>
        [SerializeField] private float _textSpeed = 5f;

        IEnumerator Start()
        {
            float time = 0;
            
            while (time <= _textSpeed)
            {
                yield return null;
                time += Time.deltaTime;
                // Alpha rises linearly as time / _textSpeed; for example, 2.5 s into a 5 s fade
                // gives 0.5.
                _textGroup.alpha = time / _textSpeed;
            }
        }

        public TextMeshProUGUI GetTitle()
        {
            return _title;
        }
        
        public TextMeshProUGUI GetText()
        {
            return _text;
        }

        public Image GetImage()
        {
            return _iconImage;
        }

        public Button GetNextButton()
        {
            return _nextButton;
        }

        public Button GetCloseButton()
        {
            return _closeButton;
        }

        public GameObject GetBlockBackground()
        {
            return _blockBackground;
        }

        public static void DestroyCurrent()
        {
            if (_instance != null)
            {
                // Destroy is deferred to the end of the frame, so deactivating first hides the
                // dialog and runs OnDisable immediately, releasing the movement lock.
                _instance.gameObject.SetActive(false);
                Destroy(_instance.gameObject);
                _instance = null;
                Instance = null;
            }
        }
        
        public static void Show(string title, string text, Sprite iconImage = null, Action onShow = null, Action onClick = null, Action onClose = null, Action onClickBackground = null)
        {
            // Only one dialog is tracked, so opening a new one removes the previous one.
            DestroyCurrent();

            GameObject dialogPrefab = Resources.Load<GameObject>("UI/Dialog");
            Dialog newInstance = Instantiate(dialogPrefab).GetComponent<Dialog>();

            newInstance.GetTitle().text = title;
            newInstance.GetText().text = text;

            // Without a sprite, the image is made clear so no empty white box appears.
            if (iconImage == null)
            {
                newInstance.GetImage().color = Color.clear;
            }
            else
            {
                newInstance.GetImage().color = Color.white;
            }
                
            newInstance.GetImage().sprite = iconImage;
            
            // onShow runs before the buttons are wired and before the new dialog is activated.
            onShow?.Invoke();

            // Each handler removes its own listeners so a second click cannot fire its callback
            // again. It then hides the dialog, invokes the callback and destroys the object after
            // 0.01 s.
            newInstance.GetNextButton().onClick.AddListener(() =>
            {
                newInstance.GetNextButton().onClick.RemoveAllListeners();
                newInstance.gameObject.SetActive(false);
                onClick?.Invoke();
                Destroy(newInstance.gameObject,0.01f);
            });
            
            newInstance.GetCloseButton().onClick.AddListener(() =>
            {
                newInstance.GetCloseButton().onClick.RemoveAllListeners();
                newInstance.gameObject.SetActive(false);
                onClose?.Invoke();
                Destroy(newInstance.gameObject,0.01f);
            });
                
            // The background gets a Button component only when a callback is given; otherwise it
            // just blocks clicks behind the dialog.
            if (onClickBackground != null)
            {
                Button blockBackgroundButton = newInstance.GetBlockBackground().AddComponent<Button>();

                blockBackgroundButton.onClick.AddListener(() =>
                {
                    blockBackgroundButton.onClick.RemoveAllListeners();
                    newInstance.gameObject.SetActive(false);
                    onClickBackground?.Invoke();
                    Destroy(newInstance.gameObject,0.01f);
                });
            }
            
            newInstance.gameObject.SetActive(true);
            _instance = newInstance;
            
            Instance = _instance;
        }

        private void OnEnable()
        {
            // IsLockMove is a single shared flag, so disabling any Dialog sets it false regardless
            // of other callers.
            FirstPersonControl.IsLockMove = true;
        }

        private void OnDisable()
        {
            FirstPersonControl.IsLockMove = false;
        }
    }
}
