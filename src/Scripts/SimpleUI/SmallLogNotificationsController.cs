/*
 * Builds a fixed pool of NotificationView instances in Awake and shows each text-and-sprite
 * notification on the first idle view. When every view is busy, view 0 is restarted. Show returns
 * false when the chosen view's parent is inactive, and ShowsAny reports whether any view in the
 * pool is busy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UI.PlayerControls;
using UnityEngine;

namespace SimpleUI
{
    public class SmallLogNotificationsController : MonoBehaviour, INotifController
    {
        [SerializeField] private NotifType _notifType;
        [SerializeField] private NotificationViewData _notificationSettings;
        /// <summary>
        /// This is the pool size. A value of 0 leaves the list empty, so Show throws.
        /// </summary>
        [SerializeField, Range(0, 10)] private int _notificationsCacheCount;
        [SerializeField] private GameObject _notificationViewPrefab;
        [SerializeField] private Transform _notificationContentRoot;

        private List<NotificationView> _notificationViews;

        public NotifType NotifType => _notifType;

        private void Awake()
        {
            SetupNotifications();
        }

        public bool ShowsAny => _notificationViews.Any(obj => obj.IsShowing);

        private void SetupNotifications()
        {
            _notificationViews = new List<NotificationView>();
            for (int i = 0; i < _notificationsCacheCount; i++)
            {
                var notificationView = Instantiate(_notificationViewPrefab, _notificationContentRoot);
                NotificationView view = notificationView.GetComponent<NotificationView>();
                _notificationViews.Add(view);
            }
        }

        public bool Show(NotifSettings settings)
        {
            var notifText = settings.Text;
            var notifSprite = settings.Sprite;
            
            // This throws before any view is touched if the pool is empty or the view data is
            // null.
            if (_notificationViews.IsNullOrEmpty() || _notificationSettings == null)
                throw new NullReferenceException(
                    "Notification view array or settings is null. Please ensure you've setted these values correctly or Awake was called");

            var notificationViewIndex =
                _notificationViews.FindIndex(notificationView => !notificationView.IsShowing);
            // When every view is busy, the first view is reused. Its Show kills its own tweens and
            // restarts, so with 3 busy views, view 0's message is replaced.
            if (notificationViewIndex == -1)
                notificationViewIndex = 0;

            NotificationView notificationView = _notificationViews[notificationViewIndex];

            // All views share _notificationContentRoot as parent, so this checks whether the whole
            // log area is visible.
            if (!notificationView.transform.parent.gameObject.activeInHierarchy)
                return false;

            notificationView.Show(_notificationSettings, notifText, notifSprite);
            return true;
        }

        /// <summary>
        /// Each view's Cancel acts only on a view that is showing.
        /// </summary>
        public void CancelAll()
        {
            foreach (NotificationView notificationView in _notificationViews)
            {
                notificationView.Cancel();
            }
        }
    }
}
