/*
 * Three kinds of notification the UI shows: small, big, quest completed.
 */
namespace UI
{
    public enum NotifType
    {
        Small,
        Big,
        QuestCompleted
    }
}
