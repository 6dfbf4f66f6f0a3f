/*
 * Drives the helper overlay. ShowMessage picks the view that matches the message's position type,
 * types its text, sets up a highlight hole or a solid background and a gesture hand, and then
 * raises the static OnViewStateChanged. HideMessage turns all of it off, resumes time if it was
 * paused, and raises the event again so listeners such as HelperUIBinder can restore UI. Highlight
 * positions are stored in message data as fractions of the CanvasScaler reference resolution.
 */
using GameUI.Gestures;
using HelperSystem;
using HelperSystem.Data;
using System.Collections.Generic;
using HelperSystem.Utils;
using UI;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Helper
{
    /// <summary>
    /// Maps a screen position type to the view prefab placed there.
    /// </summary>
    [System.Serializable]
    public sealed class ViewContainer
    {
        public HelperUIPositionType PositionType;
        public HelperUIView         View;
    }
	public class HelperUIController : MonoBehaviour
	{
        /// <summary>
        /// Arguments are whether the current view is active and that view's GameObject.
        /// </summary>
        public static event System.Action<bool,GameObject> OnViewStateChanged;
        [SerializeField]
        private List<ViewContainer> _views;
        private HelperUIView _currentView;
        [SerializeField]
        private RectTransform _highlight_bg;
        [SerializeField]
        private GameObject _solid_bg;
        [SerializeField]
        private Canvas _canvas;
        private CanvasScaler _scaler;

        [SerializeField]
        private Transform _parentForExternalUI;
        [SerializeField]
        private GameObject _gestureRoot;
        [SerializeField]
        private GestureManager _gestureManager;
        public Transform GestureRoot
        {
            get { return (_gestureRoot.transform); }
        }
        public Transform ParentForExternalUI
        {
            get { return (_parentForExternalUI); }
        }
        /// <summary>
        /// True when any configured view is active in the hierarchy, not just the last one shown.
        /// </summary>
        public bool IsShowing
        {
            get
            {
                return _views.Find(v => v.View.gameObject.activeInHierarchy) != null;
            }
        }
        public RectTransform HighlightBG
        {
            get
            {
                return (_highlight_bg);
            }
        }
        /// <summary>
        /// The scaler is cached here because SetHighlight reads its reference resolution on every
        /// ShowMessage.
        /// </summary>
        private void Awake()
        {
            _scaler = _canvas.GetComponent<CanvasScaler>();
        }
        #region Show Message
        /// <summary>
        /// The view is activated before SetData, because SetData starts a typing coroutine and a
        /// coroutine cannot start on an inactive object. A null message is ignored.
        /// </summary>
        public void ShowMessage(HelperMessageData data, bool activateOptionalBlock = true)
        {
            if (data == null)
            {
                return;
            }
            ViewContainer view = _views.Find(v => v.PositionType == data.PositionID);
            if (view == null)
            {
                Debug.Log("<color=red>HELPER::can't find view!</color>");
                return;
            }
            _currentView = view.View;
            _currentView.gameObject.SetActive(true);
            _currentView.SetHelperBlock(activateOptionalBlock);
            _currentView.SetData(data);
            SetHighlight(data);
            SetGesture(data);
            RaiseOnViewStateChanged();
        }

        /// <summary>
        /// Every view is hidden, not only _currentView. If time was paused (time scale of 0 or
        /// below), SunController is asked for time scale 1 so the game does not stay frozen after
        /// the hint.
        /// </summary>
        public void HideMessage()
        {
            foreach (ViewContainer v in _views)
            {
                v.View.gameObject.SetActive(false);
            }
            if (Time.timeScale <= 0)
            {
                SunController.SetTimeScale(1, 0);
            }
            _highlight_bg.gameObject.SetActive(false);
            _solid_bg.SetActive(false);
            _gestureRoot.SetActive(false);

            RaiseOnViewStateChanged();
        }

        private void SetHighlight(HelperMessageData data)
        {
            // Exactly one of the two backgrounds is shown: the highlight hole when the message has
            // a highlight, otherwise the solid background.
            _highlight_bg.gameObject.SetActive(data.IsHighlightActive);
            _solid_bg.SetActive(!data.IsHighlightActive);
            if (!data.IsHighlightActive)
            {
                return;
            }
            // The offset is a fraction of the reference resolution. With 1920x1080 and an offset
            // of (0.25, -0.1), the anchored position becomes (480, -108).
            SetHighlightPosition(new Vector3(_scaler.referenceResolution.x * data.HighlightOffset.x, _scaler.referenceResolution.y * data.HighlightOffset.y));
            _highlight_bg.localScale = data.HighlightScale;
        }

        /// <summary>
        /// A highlight without its own gesture gets Tap, and this is written into the message data
        /// itself. The gesture root is shown only with a highlight and sits on the highlight's
        /// local position. Its x scale comes from HelperUtils.GetSide of the root's world position,
        /// and its local offset comes from the data.
        /// </summary>
        private void SetGesture(HelperMessageData data)
        {
            if (data.IsHighlightActive && !data.IsGestureActive)
            {
                data.Gesture = GestureManager.GestureType.Tap;
            }
            _gestureRoot.SetActive(data.IsHighlightActive);
            _gestureRoot.transform.localPosition = _highlight_bg.localPosition;
            _gestureManager.StartGesture(data.Gesture);
            _gestureManager.transform.localScale = new Vector3(HelperUtils.GetSide(_gestureRoot.transform.position), _gestureManager.transform.localScale.y, _gestureManager.transform.localScale.z);
            _gestureManager.transform.localPosition = Vector2.zero + data.GestureOffset;
        }

        public void SetHighlightPosition(Vector3 pos)
        {
            _highlight_bg.anchoredPosition = pos;
        }

        public void SetCanvasOrder(int order)
        {
            _canvas.sortingOrder = order;
        }

        /// <summary>
        /// Nothing is raised before any message has been shown. The state sent is the current
        /// view's activeSelf, so HideMessage reports false.
        /// </summary>
        private void RaiseOnViewStateChanged()
        {
            if(OnViewStateChanged != null && _currentView != null)
            {
                OnViewStateChanged(_currentView.gameObject.activeSelf, _currentView.gameObject);
            }
        }
        #endregion
        #region Service
        /// <summary>
        /// Editor helper, the reverse of SetHighlight. It logs the highlight's anchored position
        /// divided by the reference resolution, so (480, -108) on 1920x1080 gives 0.25 and -0.1,
        /// ready to copy into message data.
        /// </summary>
        [ContextMenu("get offset")]
        private void GetHighLightOffsetInPercent()
        {
            CanvasScaler mScaler = _canvas.GetComponent<CanvasScaler>();
            Vector2 offset = new Vector2(_highlight_bg.anchoredPosition.x / mScaler.referenceResolution.x, _highlight_bg.anchoredPosition.y / mScaler.referenceResolution.y);
            Vector2 scale = new Vector2(_highlight_bg.localScale.x, _highlight_bg.localScale.y);
            Debug.LogFormat("offset X:{0},Y:{1}\nscale:{2}", offset.x, offset.y, scale);
        }
        #endregion
    }
}
