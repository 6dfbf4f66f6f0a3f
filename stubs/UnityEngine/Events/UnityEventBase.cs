// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        // The calls set in the inspector (a prefab file's), invoked before the listeners added in code.
        internal readonly List<PersistentCall> _persistentCalls = new List<PersistentCall>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                _listeners.Add(call);
            }
        }

        /// <summary>
        /// Removes only the first equal delegate; Unity's RemoveListener removes every listener
        /// with the same target and method.
        /// </summary>
        protected void RemoveDelegate(Delegate call)
        {
            int index = _listeners.IndexOf(call);
            if (index >= 0)
            {
                _listeners.RemoveAt(index);
            }
        }

        protected void InvokePersistentCalls(params object[] arguments)
        {
            foreach (PersistentCall call in _persistentCalls.ToArray())
            {
                call.Invoke(arguments);
            }
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }
    }
}
