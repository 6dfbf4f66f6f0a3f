/*
 * Each frame, offers the head of Notifications.Queue to every active INotifController of the same
 * NotifType until one accepts it. On an active-scene change it cancels whatever the controllers
 * still show.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UI
{
    // Hands the queued notifications to the controllers of their type that are on screen.
    public class NotificationsManager : SingletonMonoBehaviour<NotificationsManager>
    {
        private bool _isSetup;

        /// <summary>
        /// Repeated calls are ignored, so the scene handler is subscribed only once.
        /// </summary>
        public void Setup()
        {
            if (_isSetup)
            {
                return;
            }

            _isSetup = true;
            SceneManager.activeSceneChanged += OnActiveSceneChanged;
        }

        private void Update()
        {
            // A head that no controller accepts stays queued and ends the loop for this frame, so
            // later notifications wait behind it; FindObjectsOfType skips inactive objects, so
            // their controllers are not asked.
            while (Notifications.Queue.Count > 0)
            {
                var settings = Notifications.Queue.Peek();
                var shown = FindObjectsOfType<MonoBehaviour>()
                    .OfType<INotifController>()
                    .Where(controller => controller.NotifType == settings.NotifType)
                    .Any(controller => controller.Show(settings));
                if (!shown)
                {
                    return;
                }

                Notifications.Get();
            }
        }

        private void OnActiveSceneChanged(Scene from, Scene to)
        {
            foreach (var controller in FindObjectsOfType<MonoBehaviour>().OfType<INotifController>())
            {
                if (controller.ShowsAny)
                {
                    controller.CancelAll();
                }
            }
        }

        protected override void OnReleaseResource()
        {
            SceneManager.activeSceneChanged -= OnActiveSceneChanged;
        }
    }
}
