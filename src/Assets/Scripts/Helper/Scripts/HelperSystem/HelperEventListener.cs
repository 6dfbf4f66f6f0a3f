/*
 * Remembers helper events only for the frame they were reported in. ReportEvent stamps an event
 * with the current frame, and IsRecieved tells whether that event is still held. UpdateLoop drops
 * every event stamped in an earlier frame, and Clean drops all events.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HelperSystem
{
    public class HelperEventListener
    {
        private readonly Dictionary<HelperEventType, int> _reportedEvents = new Dictionary<HelperEventType, int>();

        private readonly List<HelperEventType> _expiredEvents = new List<HelperEventType>();

        public void ReportEvent(HelperEventType eventType)
        {
            // Reporting the same event again only moves its stamp to the current frame, so it is
            // held once.
            _reportedEvents[eventType] = Time.frameCount;
        }

        public bool IsRecieved(HelperEventType eventType)
        {
            return _reportedEvents.ContainsKey(eventType);
        }

        public void UpdateLoop()
        {
            _expiredEvents.Clear();

            // Expired keys are collected first and removed in a second pass, because removing from
            // a dictionary while enumerating it throws.
            foreach (var reported in _reportedEvents)
            {
                // An event reported in frame 100 survives an UpdateLoop in frame 100 and goes at
                // the first call in frame 101 or later. Whether checks in the next frame still see
                // it depends on whether they run before UpdateLoop.
                if (reported.Value < Time.frameCount)
                {
                    _expiredEvents.Add(reported.Key);
                }
            }

            for (int i = 0; i < _expiredEvents.Count; i++)
            {
                _reportedEvents.Remove(_expiredEvents[i]);
            }
        }

        public void Clean()
        {
            _reportedEvents.Clear();
        }
    }
}
