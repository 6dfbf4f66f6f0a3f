/*
 * Types a string into a UI Text one character at a time, with a real-time delay between
 * characters. It raises OnStartTyping before the first character and OnCompleteTyping when the
 * text is complete. Typing can be restarted with new text, finished at once with
 * CompleteImmediate, or cancelled with Stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Misc
{
	public class TextUITyper : MonoBehaviour
	{
		[SerializeField]
		private Text _messageLabel;
		[SerializeField]
		private string _textToPrint;
		/// <summary>
		/// The running typing coroutine, kept so that only this coroutine is stopped. It is null
		/// when nothing is typing.
		/// </summary>
		private IEnumerator _typingCouroutine;

		public Text MessageLabel
		{
			get { return (_messageLabel); }
		}
        public bool IsBestFitActive
        {
            get { return (_messageLabel.resizeTextForBestFit); }
        }
		private float _printDelay = 1;
        public event Action OnCompleteTyping;
        public event Action OnStartTyping;
		/// <summary>
		/// A restart stops only the previous typing coroutine, and OnCompleteTyping is not raised
		/// for the text it replaces.
		/// </summary>
		public void TypeText(string txt, float delay)
        {
            _textToPrint = txt;
            _printDelay = delay;
            if (_typingCouroutine != null)
            {
                StopCoroutine(_typingCouroutine);
            }
            _typingCouroutine = TypeTextCoroutine();
            StartCoroutine(_typingCouroutine);

        }
        public void SetBestFit(bool isActive)
        {
            _messageLabel.resizeTextForBestFit = isActive;
        }
        /// <summary>
        /// Shows the full text and raises completion even when no typing is running. The stopped
        /// coroutine never raises completion itself, so an interrupted run reports once.
        /// </summary>
        public void CompleteImmediate()
        {
            if(_typingCouroutine != null)
            {
                StopCoroutine(_typingCouroutine);
                _typingCouroutine = null;
            }
            _messageLabel.text = _textToPrint;
            RaiseOnComplete();
        }
        /// <summary>
        /// Cancels without raising completion, and the label keeps whatever part of the text it
        /// already shows.
        /// </summary>
        public void Stop()
        {
            StopAllCoroutines();
            _typingCouroutine = null;
        }
        private IEnumerator TypeTextCoroutine()
        {
            RaiseOnStartTyping();
            // Length + 1 passes show "" first and the full string last. With a delay of 0.05 s,
            // "Hello" takes about 0.3 s.
            for(int i = 0;i < _textToPrint.Length+1;i++)
            {
                _messageLabel.text = _textToPrint.Substring(0, i);
                yield return new WaitForSecondsRealtime(_printDelay);
            }
            RaiseOnComplete();
            _typingCouroutine = null;
        }

        private void RaiseOnComplete()
        {
            if(OnCompleteTyping != null)
            {
                OnCompleteTyping();
            }
        }
        private void RaiseOnStartTyping()
        {
            if(OnStartTyping != null)
            {
                OnStartTyping();
            }
        }
    }
}
