/*
 * Entry point for reporting helper events from UI. It accepts an int or a string from inspector
 * UnityEvents, or the enum from code, and forwards them to HelperController's event listener.
 */
using HelperSystem;
using UnityEngine;

namespace GameUI.Helper
{
    public class HelperUIReporter : MonoBehaviour
    {
        /// <summary>
        /// Ints are cast straight to the enum, so they follow its declared order.
        /// </summary>
        public void ReportEvent(int eventID)
        {
            HelperEventType eventType = (HelperEventType)eventID;
            ReportEvent(eventType);
        }

        public void ReportEvent(HelperEventType eventType)
        {
            // When no helper controller exists, the event is dropped silently.
            if (HelperController.HasInstance)
            {
                HelperController.Instance.EventListener.ReportEvent(eventType);
            }
        }

        /// <summary>
        /// Enum.Parse is case-sensitive here and throws for a name that is not an enum member.
        /// </summary>
        public void ReportEvent(string eventName)
        {
            HelperEventType eventType = (HelperEventType)System.Enum.Parse(typeof(HelperEventType), eventName);
            ReportEvent(eventType);
        }
    }
}
