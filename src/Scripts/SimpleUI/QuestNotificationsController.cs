/*
 * Owns a single QuestNotification built from a prefab in Awake. Show displays quest settings only
 * when that view is idle and its parent is active in the hierarchy. Otherwise it returns false and
 * shows nothing.
 */
using static ConcreteSharedLogic.Modules.QuestModule;
using ConcreteSharedLogic.src.Items;
using UI;
using UI.PlayerControls;
using UnityEngine;
using UnityEngine.UI;

namespace SimpleUI
{
    public class QuestNotificationsController : MonoBehaviour, INotifController
    {
        [SerializeField] private NotifType _notifType;
        [SerializeField] private NotificationViewData _notificationSettings;
        [SerializeField] private Transform _root;
        [SerializeField] private GameObject _viewPrefab;
        private QuestNotification _questNotification;
        
        public NotifType NotifType => _notifType;

        private void Awake()
        {
            SetupNotifications();
        }

        private void SetupNotifications()
        {
            var notificationView = Instantiate(_viewPrefab, _root);
            _questNotification = notificationView.GetComponent<QuestNotification>();
        }

        public bool ShowsAny => _questNotification.IsShowing;

        public bool Show(NotifSettings settings)
        {
            // Settings must be NotifSettingsHIDQuest. Any other type makes the cast null, and
            // reading Quest then throws NullReferenceException.
            var notifSettings = settings as NotifSettingsHIDQuest;

            if (_questNotification.IsShowing)
                return false;

            // If the view's parent is inactive, the card could not play, so the request is
            // refused.
            if (!_questNotification.transform.parent.gameObject.activeInHierarchy)
                return false;

            _questNotification.Show(_notificationSettings, notifSettings.Quest, notifSettings.TitleLocalizationKey);

            return true;
        }

        public void CancelAll()
        {
            _questNotification.Cancel();
        }
    }
}
