/*
 * Base for helper steps that run. A subclass sets the message type and completion callback,
 * implements Execute, fetches its message config from the helper controller by type, and calls
 * RaiseOnCompleteAction when done, which passes the type back. Analytic events are tracked at most
 * once per event id for each action instance.
 */
using System;
using System.Collections.Generic;
using HelperSystem.Data;

namespace HelperSystem
{
    public abstract class AbstractHelperAction : IHelperUnit
    {
        protected HelperMessageType _messageType;

        protected Action<HelperMessageType> OnCompleteAction;

        private readonly HashSet<int> _sentAnalyticEvents = new HashSet<int>();

        public HelperMessageType GetHelperMessageID()
        {
            return _messageType;
        }

        public abstract void Execute();

        protected HelperMessageData GetData()
        {
            return SingletonMonoBehaviour<HelperController>.Instance.GetConfiguration(_messageType);
        }

        protected void RaiseOnCompleteAction()
        {
            // With no callback set, completion is skipped without error.
            if (OnCompleteAction != null)
            {
                OnCompleteAction(_messageType);
            }
        }

        protected void SendOneTimeAnalyticEvent(int eventID, string category, string action, string label)
        {
            // HashSet.Add returns false for an id already present, so repeats from this instance
            // are dropped; a new instance starts with an empty set.
            if (!_sentAnalyticEvents.Add(eventID))
            {
                return;
            }

            SingletonMonoBehaviour<HelperController>.Instance.AnalyticListener.TrackEvent(category, action, label, 1);
        }
    }
}
