// Stand-in for the Unity engine: blank objects in place of the prefabs and art that only the Unity editor holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Placeholders
    {
        // Components made for serialized fields get their own fields filled down to this depth.
        private const int FillDepth = 1;

        // Nested [Serializable] values get blank values down to this depth.
        private const int ValueDepth = 6;

        // A live GameObject in the active scene carrying that component; its serialized GameObject and
        // Component fields get blank child objects, then it is activated (Awake, OnEnable).
        public static GameObject Create(Type componentType, string name = null)
        {
            return Build(componentType, name, false);
        }

        public static T Create<T>() where T : Component
        {
            return Create(typeof(T)).GetComponent<T>();
        }

        // A prefab asset: in no scene and never run; Instantiate makes live copies of it.
        internal static GameObject CreatePrefab(Type componentType, string name)
        {
            return Build(componentType, name, true);
        }

        private static GameObject Build(Type componentType, string name, bool asset)
        {
            if (name == null)
            {
                name = componentType != null ? componentType.Name : "GameObject";
            }
            GameObject go = new GameObject(name, asset, true);
            go._activeSelf = false;
            if (!asset)
            {
                SceneManagement.SceneManager.AddRoot(go);
            }
            if (componentType != null && typeof(Component).IsAssignableFrom(componentType) && !componentType.IsAbstract
                && !componentType.ContainsGenericParameters)
            {
                Component component = go.AddComponent(componentType);
                if (component != null)
                {
                    FillFields(component, asset, 0);
                }
            }
            if (asset)
            {
                go._activeSelf = true;
            }
            else
            {
                go.SetActive(true);
            }
            return go;
        }

        private static GameObject NewChild(Transform parent, string name, bool asset)
        {
            GameObject child = new GameObject(name, asset, true);
            child.transform._parent = parent;
            parent._children.Add(child.transform);
            return child;
        }

        // Fields named in skip were given by a prefab file and keep their value.
        internal static void FillFields(Component component, bool asset, int depth, ICollection<string> skip = null)
        {
            foreach (FieldInfo field in SerializedFields.Of(component.GetType(), false))
            {
                if (skip != null && skip.Contains(field.Name))
                {
                    continue;
                }
                object value = field.GetValue(component);
                if (value is Object existing ? Object.IsAlive(existing) : value != null)
                {
                    continue;
                }
                Type type = field.FieldType;
                if (type == typeof(GameObject))
                {
                    field.SetValue(component, NewChild(component.transform, field.Name, asset));
                }
                else if (typeof(Component).IsAssignableFrom(type))
                {
                    if (type.IsAbstract || type.ContainsGenericParameters)
                    {
                        continue;
                    }
                    GameObject child = NewChild(component.transform, field.Name, asset);
                    Component made = type == typeof(Transform) ? child.transform : child.AddComponent(type);
                    if (made != null && depth < FillDepth)
                    {
                        FillFields(made, asset, depth + 1);
                    }
                    field.SetValue(component, made);
                }
                else if (!typeof(Object).IsAssignableFrom(type))
                {
                    object blank = BlankValue(type, 0);
                    if (blank != null)
                    {
                        field.SetValue(component, blank);
                    }
                }
            }
        }

        // The defaults Unity's serializer gives a component added at run time: blank values for its serialized
        // fields that are no engine object (references stay null).
        internal static void FillValues(Component component)
        {
            foreach (FieldInfo field in SerializedFields.Of(component.GetType(), false))
            {
                if (field.GetValue(component) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
                {
                    object blank = BlankValue(field.FieldType, 0);
                    if (blank != null)
                    {
                        field.SetValue(component, blank);
                    }
                }
            }
        }

        // What Unity's deserializer gives a field that has no data: "" for strings, empty arrays and lists, new [Serializable] objects.
        private static object BlankValue(Type type, int depth)
        {
            if (type == typeof(string))
            {
                return string.Empty;
            }
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                return SerializedFields.IsSerializable(type.GetElementType()) ? Array.CreateInstance(type.GetElementType(), 0) : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SerializedFields.IsSerializable(type.GetGenericArguments()[0]) ? Activator.CreateInstance(type) : null;
            }
            if (type.IsClass && !type.IsAbstract && SerializedFields.IsSerializableClass(type) && depth < ValueDepth
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object instance = Activator.CreateInstance(type, true);
                foreach (FieldInfo field in SerializedFields.Of(type, false))
                {
                    if (field.GetValue(instance) == null && !typeof(Object).IsAssignableFrom(field.FieldType))
                    {
                        object blank = BlankValue(field.FieldType, depth + 1);
                        if (blank != null)
                        {
                            field.SetValue(instance, blank);
                        }
                    }
                }
                return instance;
            }
            return null;
        }

        // A blank asset of a type that is no GameObject or component (a Sprite, a Texture2D, an AudioClip, a Material ...).
        internal static Object CreateBlank(Type type, string name)
        {
            if (type.IsAbstract || type.ContainsGenericParameters || !typeof(Object).IsAssignableFrom(type))
            {
                return null;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject instance = ScriptableObject.CreateInstance(type);
                instance.name = name;
                return instance;
            }
            Object blank = null;
            ConstructorInfo shortest = null;
            foreach (ConstructorInfo constructor in type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (shortest == null || constructor.GetParameters().Length < shortest.GetParameters().Length)
                {
                    shortest = constructor;
                }
            }
            if (shortest != null)
            {
                ParameterInfo[] parameters = shortest.GetParameters();
                object[] arguments = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    Type parameterType = parameters[i].ParameterType;
                    arguments[i] = parameterType.IsValueType ? Activator.CreateInstance(parameterType) : null;
                }
                try
                {
                    blank = (Object)shortest.Invoke(arguments);
                }
                catch (TargetInvocationException)
                {
                    blank = null;
                }
            }
            if (blank == null)
            {
                blank = (Object)RuntimeHelpers.GetUninitializedObject(type);
            }
            blank.name = name;
            return blank;
        }
    }
}
