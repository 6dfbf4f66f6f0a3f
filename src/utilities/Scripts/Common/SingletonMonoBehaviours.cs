using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class SingletonMonoBehaviours
{
    private const BindingFlags StaticFields = BindingFlags.Static | BindingFlags.NonPublic;

    // Destroys every live singleton and lets each one be created anew by its next Instance call.
    public static void DestroyAll()
    {
        var singletonTypes = new List<Type>();
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            var singletonType = GetSingletonType(behaviour.GetType());
            if (singletonType == null)
            {
                continue;
            }

            if (!singletonTypes.Contains(singletonType))
            {
                singletonTypes.Add(singletonType);
            }

            UnityEngine.Object.DestroyImmediate(behaviour.gameObject);
        }

        foreach (var singletonType in singletonTypes)
        {
            singletonType.GetField("_instance", StaticFields).SetValue(null, null);
            singletonType.GetField("_isDestroyed", StaticFields).SetValue(null, false);
        }
    }

    private static Type GetSingletonType(Type type)
    {
        for (var current = type; current != null; current = current.BaseType)
        {
            if (current.IsGenericType && current.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>))
            {
                return current;
            }
        }

        return null;
    }
}
