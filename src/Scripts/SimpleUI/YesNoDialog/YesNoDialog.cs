/*
 * A yes/no prompt built from the UI/YesNoDialog/YesNoDialog resource prefab, with at most one
 * registered in the static _instance. Show and ShowWithFade both go through Create, which destroys
 * the current dialog, fills the texts and wires each button to Close with its callback. Close
 * unhooks both buttons, hides and destroys the dialog, and only then runs the callback.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI.YesNoDialog
{
    public class YesNoDialog : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI _title;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Button _yesButton;
        [SerializeField] private TextMeshProUGUI _yesText;
        [SerializeField] private Button _noButton;
        [SerializeField] private TextMeshProUGUI _noText;
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private float _fadeDuration = 0.3f;

        private static YesNoDialog _instance;

        public static void DestroyCurrent()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
                _instance = null;
            }
        }

        public static void Show(string title, string text, string yesText, Action onYes = null, string noText = null, Action onNo = null)
        {
            Create(title, text, yesText, onYes, noText, onNo);
        }

        public static void ShowWithFade(string title, string text, string yesText, Action onYes = null, string noText = null, Action onNo = null)
        {
            YesNoDialog dialog = Create(title, text, yesText, onYes, noText, onNo);
            dialog.StartCoroutine(dialog.FadeIn());
        }

        private static YesNoDialog Create(string title, string text, string yesText, Action onYes, string noText, Action onNo)
        {
            // The earlier dialog is replaced, not stacked, and it is destroyed without running
            // either of its callbacks.
            DestroyCurrent();

            GameObject dialogPrefab = Resources.Load<GameObject>("UI/YesNoDialog/YesNoDialog");
            YesNoDialog newInstance = Instantiate(dialogPrefab).GetComponent<YesNoDialog>();

            newInstance._title.text = title;
            newInstance._text.text = text;
            newInstance._yesText.text = yesText;
            newInstance._yesButton.onClick.AddListener(() => newInstance.Close(onYes));

            // Only a null noText hides the No button; an empty string still shows it.
            bool hasNo = noText != null;
            newInstance._noButton.gameObject.SetActive(hasNo);
            if (hasNo)
            {
                newInstance._noText.text = noText;
                newInstance._noButton.onClick.AddListener(() => newInstance.Close(onNo));
            }

            // Activated before returning, since ShowWithFade starts its coroutine on this object
            // right afterwards.
            newInstance.gameObject.SetActive(true);
            _instance = newInstance;
            return newInstance;
        }

        private void Close(Action action)
        {
            // Unhooked first, so a further click before the deferred Destroy cannot run a callback
            // again.
            _yesButton.onClick.RemoveAllListeners();
            _noButton.onClick.RemoveAllListeners();
            gameObject.SetActive(false);
            if (_instance == this)
            {
                _instance = null;
            }
            Destroy(gameObject);
            // The callback runs after _instance is cleared, so a callback that opens a new dialog
            // keeps that dialog registered.
            action?.Invoke();
        }

        private IEnumerator FadeIn()
        {
            float time = 0;
            _canvasGroup.alpha = 0;
            while (time < _fadeDuration)
            {
                yield return null;
                time += Time.deltaTime;
                // With a 0.3 s duration and 0.1 s frames, alpha steps through about 0.33, 0.67 and
                // 1.
                _canvasGroup.alpha = Mathf.Clamp01(time / _fadeDuration);
            }
            // Sets full opacity even when the loop never runs, as with a zero _fadeDuration.
            _canvasGroup.alpha = 1;
        }
    }
}
