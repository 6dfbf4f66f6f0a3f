/*
 * Shows a fill bar for a timed hold and calls the given callback once the duration has passed.
 * StartInteraction arms it, StopInteraction cancels it without calling back, and a null callback
 * means idle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Interactions
{
    public class LongInteractionUI : MonoBehaviour
    {
        [SerializeField] private Image _progressImage;

        private Action _onComplete;
        private float _duration;
        private float _time;

        public void StartInteraction(Action onComplete, float duration)
        {
            _onComplete = onComplete;
            _duration = duration;
            _time = 0f;
            gameObject.SetActive(true);
            SetProgress(0f);
        }

        public void StopInteraction()
        {
            _onComplete = null;
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (_onComplete == null)
            {
                return;
            }

            _time += Time.deltaTime;
            // A zero or negative duration shows a full bar and completes on the first Update.
            SetProgress(_duration > 0f ? Mathf.Clamp01(_time / _duration) : 1f);

            if (_time < _duration)
            {
                return;
            }

            // Stopped before the callback runs, so the callback may start a new interaction
            // without it being cleared.
            var onComplete = _onComplete;
            StopInteraction();
            onComplete();
        }

        private void SetProgress(float progress)
        {
            if (_progressImage != null)
            {
                _progressImage.fillAmount = progress;
            }
        }
    }
}
