// Stand-in for the Unity engine: UnityEngine.EventSystems.EventTrigger. A click calls the callbacks of its
// PointerClick entries.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Entries of other types never fire here; Unity's EventTrigger also handles enter, exit, down
    /// and up.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerClickHandler
    {
        public List<Entry> triggers { get; set; } = new List<Entry>();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == EventTriggerType.PointerClick && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;

            public TriggerEvent callback = new TriggerEvent();
        }
    }
}
