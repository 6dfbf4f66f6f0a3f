/*
 * A display that NotificationsManager offers notifications of its NotifType to, and cancels on a
 * scene change.
 */
namespace UI
{
    public interface INotifController
    {
        NotifType NotifType { get; }

        bool ShowsAny { get; }

        bool Show(NotifSettings settings);

        void CancelAll();
    }
}
