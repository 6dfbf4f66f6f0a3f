// Stand-in for the Unity engine: finds and sends the messages Unity calls on scripts (Awake, Start, Update ...) by reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> _cache = new Dictionary<(Type, string), MethodInfo>();

        // The most derived parameterless instance method of that name, private or public, above the engine's own classes.
        internal static MethodInfo Find(Type type, string name)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue((type, name), out MethodInfo cached))
                {
                    return cached;
                }
                MethodInfo found = null;
                for (Type t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    found = t.GetMethod(name, Flags, null, Type.EmptyTypes, null);
                    if (found != null)
                    {
                        break;
                    }
                }
                _cache[(type, name)] = found;
                return found;
            }
        }

        private static bool IsEngineBase(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
                || t == typeof(ScriptableObject) || t == typeof(Object) || t == typeof(object);
        }

        internal static void Send(Object target, string name)
        {
            MethodInfo method = Find(target.GetType(), name);
            if (method != null)
            {
                Call(target, method);
            }
        }

        // Sends a message with one argument (such as OnTriggerEnter) to every script on the object, as Unity does.
        internal static void Send(GameObject target, string name, object argument)
        {
            foreach (Component component in target._components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour) || behaviour._destroyed || !behaviour._awakeCalled)
                {
                    continue;
                }
                for (Type t = behaviour.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
                {
                    MethodInfo method = t.GetMethod(name, Flags, null, new[] { argument.GetType() }, null);
                    if (method != null)
                    {
                        Call(behaviour, method, argument);
                        break;
                    }
                }
            }
        }

        // Calls a method; an exception is logged as Unity does, and an IEnumerator result runs as a coroutine.
        internal static void Call(Object target, MethodInfo method, params object[] arguments)
        {
            object result;
            try
            {
                result = method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments.Length > 0 ? arguments : null, null);
            }
            catch (Exception e)
            {
                Debug.LogScriptException(e);
                return;
            }
            if (result is IEnumerator routine && target is MonoBehaviour behaviour)
            {
                behaviour.StartCoroutine(routine);
            }
        }
    }
}
