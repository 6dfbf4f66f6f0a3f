/*
 * Full-screen fade driven by Show and advanced in Update. FadeIn blends from the image's current
 * colour to black. FadeOut always goes from black to clear, whatever the start colour. Once the
 * normalized timer passes 1, the end action runs once and the view stops updating.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class FadeView : MonoBehaviour
    {
        [SerializeField] private Image _fadeImage;
        private float _currentTimer = 0;
        private FadeType _currentFadeType;
        private Action _onEndAction;
        private Color _startColor;
        
        private float _fadeTime = 1f;
        private bool _fadeCompleted = true;

        public enum FadeType
        {
            FadeIn,
            FadeOut
        }
        
        public void Show(float duration, Action onEndAction, FadeType fadeType)
        {
            _currentFadeType = fadeType;
            _startColor = _fadeImage.color;
            _onEndAction = onEndAction;
            _currentTimer = 0;
            _fadeTime = duration;
            _fadeCompleted = false;
            gameObject.SetActive(true);
        }

        private void Update()
        {
            if (_fadeCompleted)
                return;

            // The timer is normalized to the duration: a 2 s fade at 60 fps adds about 0.0083 per
            // frame. A duration of 0 makes the step infinite, so the fade finishes on the first
            // frame.
            _currentTimer += Time.deltaTime/_fadeTime;

            switch (_currentFadeType)
            {
                case FadeType.FadeIn:
                    // Color.Lerp clamps its t to 1, so overshooting the timer leaves the final
                    // colour.
                    _fadeImage.color = Color.Lerp(_startColor, Color.black, _currentTimer);
                    break;
                
                case FadeType.FadeOut:
                    _fadeImage.color = Color.Lerp(Color.black, Color.clear, _currentTimer);
                    break;
            }
            
            if (_currentTimer > 1)
            {
                // Invoked directly, so Show must be given a non-null onEndAction.
                _onEndAction.Invoke();
                _fadeCompleted = true;
            }
            
        }
    }
}
