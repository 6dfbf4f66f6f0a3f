// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveDelegate(call);
        }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction)call)();
            }
        }
    }
}
