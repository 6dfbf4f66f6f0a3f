// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent<T0, T1>.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddDelegate(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveDelegate(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistentCalls(arg0, arg1);
            foreach (Delegate call in Snapshot())
            {
                ((UnityAction<T0, T1>)call)(arg0, arg1);
            }
        }
    }
}
