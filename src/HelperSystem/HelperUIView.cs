/*
 * Shows one helper message by typing its localized text into a label one character at a time, then
 * raises OnCompletePrint when all of it is shown. SetData resolves the text and starts typing;
 * HelperUIController calls SetHelperBlock to show or hide an extra block. The close button hands
 * off to the helper controller, which hides every view.
 */
using SmartLocalization;
using HelperSystem.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
	public class HelperUIView : MonoBehaviour
	{
		[SerializeField]
		private GameObject _helperStateBlock;
		[SerializeField]
		private Text _messageLabel;
		private string _textToPrint;
		private float _printDelay;
        public event Action OnCompletePrint;
		/// <summary>
		/// If the localization lookup returns empty, the raw key is shown instead, so a missing
		/// translation stays visible rather than blank.
		/// </summary>
		public void SetData(HelperMessageData data)
        {
            UpdateBestFit();
            _textToPrint = LanguageManager.Instance.GetTextValue(data.LocalizationKey);
            if (string.IsNullOrEmpty(_textToPrint))
            {
                _textToPrint = data.LocalizationKey;
            }
			_printDelay = data.TypingSpeed;
            PrintText();
		}
        public void SetHelperBlock(bool isActive)
        {
            _helperStateBlock.SetActive(isActive);
        }
        #region Service
        /// <summary>
        /// Stopping all coroutines first means a new message restarts the typing instead of two
        /// loops writing to the same label.
        /// </summary>
        private void PrintText()
        {
            StopAllCoroutines();
            StartCoroutine(Typing());
        }

        private IEnumerator Typing()
        {
            // The loop runs Length + 1 times so the last pass shows the whole string: "Hi" is
            // typed as "", "H", "Hi". Realtime waits keep typing going even when the time scale is
            // 0.
            for (int i = 0; i < _textToPrint.Length + 1; i++)
            {
                _messageLabel.text = _textToPrint.Substring(0, i);
                yield return new WaitForSecondsRealtime(_printDelay);
            }
            if(OnCompletePrint != null)
            {
                OnCompletePrint();
            }
        }
        /// <summary>
        /// Best fit is turned off whenever a hieroglyph language is active and turned on otherwise.
        /// </summary>
        public void UpdateBestFit()
        {
            _messageLabel.resizeTextForBestFit = !Localization.IsHieroglyphLanguageActive();
        }
        #endregion
        #region Callback
        public void Btn_close()
		{
            HelperSystem.HelperController.Instance.UIController.HideMessage();
		}
		#endregion
	}
}
