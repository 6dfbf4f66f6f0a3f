/*
 * Resets the singletons built on SingletonMonoBehaviour<T> in this assembly. Live instances in
 * loaded scenes are destroyed together with their game objects. Then, by reflection, each closed
 * singleton base type has its static _instance set to null and its _isDestroyed set back to false.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class SingletonMonoBehaviours
{
    /// <summary>
    /// Only non-public static fields are searched, so _instance and _isDestroyed must be private or
    /// protected static. Otherwise GetField returns null and the SetValue call on it throws.
    /// </summary>
    private const BindingFlags StaticFields = BindingFlags.Static | BindingFlags.NonPublic;

    // Destroys every live singleton and lets each one be created anew by its next Instance call.
    public static void DestroyAll()
    {
        foreach (var behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour != null && GetSingletonType(behaviour.GetType()) != null)
            {
                // The whole game object goes, and at once, so no instance is still alive when the
                // static fields are cleared below.
                UnityEngine.Object.DestroyImmediate(behaviour.gameObject);
            }
        }

        foreach (var type in typeof(SingletonMonoBehaviours).Assembly.GetTypes())
        {
            var singletonType = GetSingletonType(type);
            // An open generic subclass such as Foo<T> : SingletonMonoBehaviour<Foo<T>> yields a
            // base type with generic parameters, whose static fields can't be set, so it is
            // skipped.
            if (singletonType == null || singletonType.ContainsGenericParameters)
            {
                continue;
            }

            singletonType.GetField("_instance", StaticFields).SetValue(null, null);
            singletonType.GetField("_isDestroyed", StaticFields).SetValue(null, false);
        }
    }

    private static Type GetSingletonType(Type type)
    {
        // The search starts at the base type, so SingletonMonoBehaviour<T> itself never matches.
        // The nearest ancestor built from it is returned: for C : B and B :
        // SingletonMonoBehaviour<B>, C gives SingletonMonoBehaviour<B>.
        for (var current = type.BaseType; current != null; current = current.BaseType)
        {
            if (current.IsGenericType && current.GetGenericTypeDefinition() == typeof(SingletonMonoBehaviour<>))
            {
                return current;
            }
        }

        return null;
    }
}
