using UnityEngine;

/// <summary>
/// Sends an analytics event when the chosen lifecycle moment comes. BtnSend sends it on demand.
/// Subclasses change the destination by overriding SendEvent.
/// </summary>
public class SendAnalyticsEvent : MonoBehaviour
{
    [SerializeField]
    private EventType type;
    public string category;
    public string action;
    public string label;
    public bool OneTimeEvent;

    private enum EventType
    {
        /// <summary>
        /// Only start, onEnable and onDisable have a trigger here. update and manual events are
        /// only sent through BtnSend.
        /// </summary>
        start,
        update,
        onEnable,
        onDisable,
        manual
    }

    public void Start()
    {
        if (type == EventType.start)
        {
            SendEvent();
        }
    }

    public void OnEnable()
    {
        if (type == EventType.onEnable)
        {
            SendEvent();
        }
    }

    public void OnDisable()
    {
        if (type == EventType.onDisable)
        {
            SendEvent();
        }
    }

    /// <summary>
    /// Sends whatever type is selected, so a UI button can trigger any event.
    /// </summary>
    public void BtnSend()
    {
        SendEvent();
    }

    protected virtual void SendEvent()
    {
        GoogleAnalyticsService.SendEvent(category, action, label);
    }
}
