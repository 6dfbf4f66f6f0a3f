/*
 * Forwards swipe input to the comics viewer. While this component is enabled it listens to the
 * serialized listener's action event, sends SwipeLeft to Act_swipeLeft and sends SwipeRight to
 * Act_swipeRight on the ComicsUIView that Awake found in the scene.
 */
using UnityEngine;

namespace GameUI.Comics
{
    public class ComicsControlsHandler : MonoBehaviour
    {
        [SerializeField]
        private ComicsControlsListener _listener;

        private ComicsUIView _uiView;

        private void Awake()
        {
            // The view is looked up only once. If none exists when Awake runs, the null checks
            // below make every later swipe do nothing.
            _uiView = FindObjectOfType<ComicsUIView>();
        }

        private void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable means swipes are only handled while
            // enabled, and re-enabling does not add a second subscription.
            _listener.OnActionUsed += _listener_OnActionUsed;
        }

        private void OnDisable()
        {
            _listener.OnActionUsed -= _listener_OnActionUsed;
        }

        private void _listener_OnActionUsed(ComicsControlsListener.ControlActionType actionType)
        {
            var type = actionType;
            switch (type)
            {
                case ComicsControlsListener.ControlActionType.SwipeLeft:
                    {
                        if (_uiView != null)
                        {
                            _uiView.Act_swipeLeft();
                        }

                        break;
                    }

                case ComicsControlsListener.ControlActionType.SwipeRight:
                    {
                        if (_uiView != null)
                        {
                            _uiView.Act_swipeRight();
                        }

                        break;
                    }
            }
        }
    }
}
