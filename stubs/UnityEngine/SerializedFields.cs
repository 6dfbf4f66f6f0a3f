// Stand-in for the Unity engine: Unity's serialization rules (which fields a prefab, Instantiate and JsonUtility carry).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, bool), FieldInfo[]> _cache = new Dictionary<(Type, bool), FieldInfo[]>();

        private static bool IsEngineCore(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
        }

        // The serialized fields of a type, base classes first. Fields of the engine's own classes in this assembly
        // (renderers, UI ...) are all taken when withEngineState is set, and none otherwise.
        internal static FieldInfo[] Of(Type type, bool withEngineState)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue((type, withEngineState), out FieldInfo[] cached))
                {
                    return cached;
                }
                List<Type> levels = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                {
                    levels.Insert(0, t);
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                foreach (Type level in levels)
                {
                    if (IsEngineCore(level))
                    {
                        continue;
                    }
                    bool engine = level.Assembly == typeof(Object).Assembly;
                    if (engine && !withEngineState)
                    {
                        continue;
                    }
                    foreach (FieldInfo field in level.GetFields(Flags))
                    {
                        if (field.IsLiteral || field.IsInitOnly)
                        {
                            continue;
                        }
                        if (engine ? !typeof(Delegate).IsAssignableFrom(field.FieldType) : IsSerializedField(field))
                        {
                            fields.Add(field);
                        }
                    }
                }
                FieldInfo[] result = fields.ToArray();
                _cache[(type, withEngineState)] = result;
                return result;
            }
        }

        private static bool IsSerializedField(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
            {
                return false;
            }
            return IsSerializable(field.FieldType);
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                return type.GetArrayRank() == 1 && !IsCollection(element) && IsSerializable(element);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                return !IsCollection(element) && IsSerializable(element);
            }
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly)
            {
                return true;
            }
            return IsSerializableClass(type);
        }

        private static bool IsCollection(Type type)
        {
            return type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
        }

        // A class or struct marked [Serializable] that is not the framework's own (as Dictionary) and no delegate.
        internal static bool IsSerializableClass(Type type)
        {
            // An abstract class marked [Serializable] passes this check, while Unity serializes an
            // abstract-typed field only with [SerializeReference].
            if (!type.IsDefined(typeof(SerializableAttribute), false) || type.IsInterface || type.IsPrimitive || type.IsEnum || type.ContainsGenericParameters)
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(Object).IsAssignableFrom(type))
            {
                return false;
            }
            return type.Assembly != typeof(object).Assembly && !type.Assembly.GetName().Name.StartsWith("System", StringComparison.Ordinal);
        }
    }
}
