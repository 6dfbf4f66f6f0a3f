/*
 * Plays a comics sequence one slide at a time. Show resets to slide 0, and SetSlideData then
 * either starts CompleteCoroutine when the data reports the index as complete, or starts
 * ShowCoroutine. ShowCoroutine fades the _shadow overlay in, swaps the sprite, picks the text
 * container matching the slide's position, fades the overlay out and types the localized text.
 * When typing finishes, or directly when there is no typer, WaitCoroutine waits the slide's
 * WaitTime and advances. Buttons and swipes move one slide through ChangeSlide, skip-all jumps
 * straight to completion, and events report start, slide changes, skips and completion.
 */
using Comics.Analytic;
using Comics.Data;
using GameUI.Misc;
using SmartLocalization;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Comics
{
    /// <summary>
    /// Links a slide position to the typer that shows its text and to the faders shown and hidden
    /// with it. ShowCoroutine uses the first entry whose PositionType equals the slide's.
    /// </summary>
    [Serializable]
    public class ComicsUITextContainer
    {
        public ComicsElementPositionType PositionType;        
        public TextUITyper Typer;        
        public AutoUIFader[] fadedElements;
    }

    public sealed class ComicsUIView : MonoBehaviour
    {
        /// <summary>
        /// This value is used both as the pause before the shadow fades in and as the duration in
        /// seconds of each shadow fade.
        /// </summary>
        private const float CHANGE_ALPHA_SPEED = 0.5f; 

        private ComicsSlideData _currentSlideData;
        private ComicsData _currentData;

        public enum NavigationType
        {
            /// <summary>
            /// ChangeSlide adds these values to _currentSlideID, so Previous steps back one slide
            /// and Next steps forward one.
            /// </summary>
            Previous = -1,
            Next = 1
        }

        [SerializeField]
        private GameObject[] _uiElemsToDisableOnComplete;

        [SerializeField]
        private Image _slide;
        [SerializeField]
        private Image _shadow;

        [SerializeField]
        private List<ComicsUITextContainer> _typers;

        /// <summary>
        /// When a slide has no matching container, _activeContainer becomes null but _activeTyper
        /// keeps the previous slide's typer.
        /// </summary>
        private TextUITyper _activeTyper;
        private ComicsUITextContainer _activeContainer;

        public event Action OnStart;
        public event Action OnComplete;
        public event Action<int> OnSlideChanged;
        public event Action<NavigationType, int> OnSkipSlide;
        public event Action OnSkip;

        private ComicsAnalyticListener _analyticListener;

        private int _currentSlideID;
        private float _delay;

        private bool _isComicsComplete = false;
        private IEnumerator _showCoroutine;
        private IEnumerator _waitCoroutine;

        public int CurrentSlideID
        {
            get { return _currentSlideID; }
        }

        /// <summary>
        /// Returns 0 before Show has received non-null data.
        /// </summary>
        public int GetSlidesCount()
        {
            if (_currentData == null)
            {
                return 0;
            }

            return _currentData.Slides.Count;
        }

        /// <summary>
        /// Looks up the key for the culture given by Localization.GetCultureCode. If that gives
        /// null or empty text it retries in en-GB, and if that also fails it returns the key
        /// itself. The language switches back to the current culture at the start of every call.
        /// </summary>
        private string GetText(string localizationKey)
        {
            string languageCode = Localization.GetCultureCode();

            LanguageManager.Instance.ChangeLanguage(languageCode);

            var text = LanguageManager.Instance.GetTextValue(localizationKey);

            if (string.IsNullOrEmpty(text))
            {
                LanguageManager.Instance.ChangeLanguage("en-GB");

                text = LanguageManager.Instance.GetTextValue(localizationKey);
            }

            if (string.IsNullOrEmpty(text))
            {
                text = localizationKey;
            }

            return text;
        }

        private void Start()
        {
            // The analytics listener receives this view and is disposed in OnDestroy.
            _analyticListener = new ComicsAnalyticListener(this);
        }

        private void OnDestroy()
        {
            _analyticListener.Dispose();
        }

        private void OnEnable()
        {
            // Only this reset clears the completion flag; Show does not. A second Show on a view
            // that is still enabled therefore stops at the first check in SetSlideData.
            _isComicsComplete = false;

            foreach (var container in _typers)
            {
                container.Typer.OnCompleteTyping += OnCompleteTypingHandler;
            }
        }

        private void OnDisable()
        {
            foreach (var container in _typers)
            {
                container.Typer.OnCompleteTyping -= OnCompleteTypingHandler;
            }
        }

        public void Show(ComicsData data)
        {
            // The index is reset even when data is null, but in that case nothing else changes and
            // no event is raised.
            _currentSlideID = 0;

            if (data == null)
            {
                return;
            }

            _currentData = data;

            RaiseOnStart();

            SetSlideData();

            // Hides every AutoUIFader in the scene with Hide(true), not only those listed in
            // _typers.
            FindAndHideAllFaders();
        }

        private void SetSlideData()
        {
            if (_isComicsComplete == true)
            {
                return;
            }

            // Going back from slide 0 clamps the index to 0 and returns without reloading, so the
            // slide already shown stays on screen.
            if (_currentSlideID < 0)
            {
                _currentSlideID = 0;

                return;
            }

            // When the data reports this index as complete, all running coroutines stop and the
            // closing fade starts. The flag then blocks any further navigation.
            if (_currentData.IsComplete(_currentSlideID))
            {
                _isComicsComplete = true;

                StopAllCoroutines();
                StartCoroutine(CompleteCoroutine());

                return;
            }

            _currentSlideData = _currentData.GetSlide(_currentSlideID);

            RaiseOnSlideChanged(_currentSlideID);

            // Stopping the previous run keeps two slide transitions from animating at once after
            // fast navigation.
            if (_showCoroutine != null)
            {
                StopCoroutine(_showCoroutine);
            }

            _showCoroutine = ShowCoroutine();

            StartCoroutine(_showCoroutine);
        }

        private IEnumerator ShowCoroutine()
        {
            // At this point _activeContainer still refers to the previous slide, so it is the old
            // slide's faders that get hidden.
            HideFadedElements();

            yield return new WaitForSeconds(CHANGE_ALPHA_SPEED);

            // The shadow turns opaque before the sprite and text box change, so the swap happens
            // while the slide is covered. The second ChangeAlpha below uncovers it.
            yield return ChangeAlpha(CHANGE_ALPHA_SPEED, 1);

            _delay = _currentSlideData.WaitTime;
            _slide.sprite = _currentSlideData.GetSprite();

            // List.Find returns null when no container matches, and then the text step below falls
            // back to the timed wait.
            _activeContainer = _typers.Find(t => t.PositionType == _currentSlideData.PositionType);
            if (_activeContainer != null)
            {
                _activeTyper = _activeContainer.Typer;
            }

            yield return ChangeAlpha(CHANGE_ALPHA_SPEED, 0);

            var txt = GetText(_currentSlideData.LocalizationKey);

            if (_activeTyper != null)
            {
                // GetText returns the key when no translation exists, so the text is empty only
                // when the slide's key itself is null or empty. In that case the speech bubble is
                // hidden.
                var showSpeechBubble = !string.IsNullOrEmpty(txt);

                _activeTyper.gameObject.SetActive(showSpeechBubble);

                ShowFadedElements();

                if (showSpeechBubble == true)
                {
                    // Best fit is turned off while a hieroglyph language is active.
                    _activeTyper.SetBestFit(!Localization.IsHieroglyphLanguageActive());
                    _activeTyper.TypeText(txt, _currentSlideData.TypingSpeed);
                }
            }
            else
            {
                // With no typer there is no typing-complete callback, so the auto-advance wait
                // starts here instead.
                if (_waitCoroutine != null)
                {
                    StopCoroutine(_waitCoroutine);
                }

                _waitCoroutine = WaitCoroutine();

                StartCoroutine(_waitCoroutine);
            }

            // Clearing the field tells SetSlideData that no transition is in progress.
            _showCoroutine = null;
        }

        private IEnumerator WaitCoroutine()
        {
            // Unlike the scaled WaitForSeconds in ShowCoroutine, this wait uses real time and
            // ignores Time.timeScale.
            yield return new WaitForSecondsRealtime(_delay);

            Debug.Log("call after wait delay");

            _currentSlideID++;

            // Advancing past the last slide lets SetSlideData detect completion and start
            // CompleteCoroutine.
            SetSlideData();

            _waitCoroutine = null;
        }


        private IEnumerator CompleteCoroutine()
        {
            // Hides the text and the listed UI, fades the shadow to opaque, and only then raises
            // OnComplete.
            if (_activeTyper != null)
            {
                _activeTyper.gameObject.SetActive(false);
            }

            foreach (var elem in _uiElemsToDisableOnComplete)
            {
                elem.SetActive(false);
            }

            yield return ChangeAlpha(0.5f, 1);

            RaiseOnComplete();
        }

        /// <summary>
        /// Starts the shadow cross-fade with ignoreTimeScale set to true, then counts down the same
        /// time using scaled Time.deltaTime. The wait therefore matches the fade only at a
        /// timeScale of 1.
        /// </summary>
        private IEnumerator ChangeAlpha(float time, float targetValue)
        {
            _shadow.CrossFadeAlpha(targetValue, time, true);

            while (time > 0)
            {
                time -= Time.deltaTime;

                yield return null;
            }
        }

        private void ShowFadedElements()
        {
            if (_activeContainer == null)
            {
                return;
            }

            foreach (var fader in _activeContainer.fadedElements)
            {
                // Only faders that are active and enabled are shown, each over 0.5 seconds.
                // HideFadedElements below uses the same rule.
                if (fader.isActiveAndEnabled)
                {
                    fader.Show(0.5f);
                }
            }
        }


        private void HideFadedElements()
        {
            if (_activeContainer == null)
            {
                return;
            }

            foreach (var fader in _activeContainer.fadedElements)
            {
                if (fader.isActiveAndEnabled)
                {
                    fader.Hide(0.5f);
                }
            }
        }

        private void FindAndHideAllFaders()
        {
            AutoUIFader[] faders = FindObjectsOfType<AutoUIFader>();

            foreach(var f in faders)
            {
                f.Hide(true);
            }
        }

        private void ChangeSlide(NavigationType navigation)
        {
            // Finishes the current text immediately and cancels the pending auto-advance, so a
            // manual step is not followed by a second timed one.
            if (_activeTyper != null) _activeTyper.CompleteImmediate();
            if (_waitCoroutine != null) StopCoroutine(_waitCoroutine);

            _waitCoroutine = null;

            // The skip event reports the slide being left, because it is raised before the index
            // changes.
            RaiseOnSlideSkip(navigation, _currentSlideID);

            _currentSlideID += (int)navigation;

            SetSlideData();
        }

        #region Events

        public void Btn_next()
        {
            ChangeSlide(NavigationType.Next);
        }

        /// <summary>
        /// Ignored once the comics are complete. Otherwise it stops every coroutine, starts the
        /// closing fade and raises OnSkip.
        /// </summary>
        public void Btn_skipAll()
        {
            if (_isComicsComplete == true)
            {
                return;
            }

            _isComicsComplete = true;

            StopAllCoroutines();
            StartCoroutine(CompleteCoroutine());

            RaiseOnSkip();
        }

        public void Btn_previous()
        {
            ChangeSlide(NavigationType.Previous);
        }

        /// <summary>
        /// A swipe to the left moves forward and a swipe to the right moves back, mirroring page
        /// turning.
        /// </summary>
        public void Act_swipeLeft()
        {
            ChangeSlide(NavigationType.Next);
        }

        public void Act_swipeRight()
        {
            ChangeSlide(NavigationType.Previous);
        }

        /// <summary>
        /// Each typing completion restarts the wait, so only the most recent completion advances
        /// the slide.
        /// </summary>
        private void OnCompleteTypingHandler()
        {
            Debug.Log("typer complete work");

            if (_waitCoroutine != null)
            {
                StopCoroutine(_waitCoroutine);
            }

            _waitCoroutine = WaitCoroutine();

            StartCoroutine(_waitCoroutine);
        }

        #endregion

        #region Raise Methods

        /// <summary>
        /// The null checks in these raise methods let them run when nothing is subscribed.
        /// </summary>
        private void RaiseOnComplete()
        {
            Debug.Log("Call on complete");

            if (OnComplete != null)
            {
                OnComplete();
            }
        }

        private void RaiseOnStart()
        {
            if (OnStart != null)
            {
                OnStart();
            }
        }

        private void RaiseOnSlideChanged(int slideId)
        {
            if (OnSlideChanged != null)
            {
                OnSlideChanged(slideId);
            }
        }

        private void RaiseOnSlideSkip(NavigationType navigation, int slide)
        {
            if (OnSkipSlide != null)
            {
                OnSkipSlide(navigation, slide);
            }
        }

        private void RaiseOnSkip()
        {
            if (OnSkip != null)
            {
                OnSkip();
            }
        }

        #endregion
    }
}
