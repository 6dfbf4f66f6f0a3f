// Stand-in for the Unity engine: a call that the inspector sets on a UnityEvent (its target, its method, and a fixed argument or the event's own).
using System;
using System.Reflection;

namespace UnityEngine.Events
{
    internal sealed class PersistentCall
    {
        internal PersistentCall(Object target, MethodInfo method, object[] arguments)
        {
            Target = target;
            Method = method;
            Arguments = arguments;
        }

        internal Object Target { get; }

        internal MethodInfo Method { get; }

        // The fixed arguments; null where the call takes the event's own (a dynamic call).
        internal object[] Arguments { get; }

        internal void Invoke(object[] eventArguments)
        {
            if (Object.IsAlive(Target))
            {
                object[] arguments = Arguments ?? eventArguments;
                Method.Invoke(Target, BindingFlags.DoNotWrapExceptions, null, arguments.Length > 0 ? arguments : null, null);
            }
        }

        // The same call on a copy, its target and object argument re-pointed by the map.
        internal PersistentCall Remap(Func<Object, Object> map)
        {
            object[] arguments = Arguments;
            if (arguments != null && arguments.Length == 1 && arguments[0] is Object reference)
            {
                arguments = new object[] { map(reference) };
            }
            return new PersistentCall(map(Target), Method, arguments);
        }
    }
}
