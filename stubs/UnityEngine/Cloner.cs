// Stand-in for the Unity engine: Object.Instantiate's copy (a hierarchy with its components; references inside it point at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 8;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            if (sourceRoot == null && original is Component sourceComponent)
            {
                sourceRoot = sourceComponent.gameObject;
            }
            if (sourceRoot == null)
            {
                Object copy = original.CloneShallow();
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject asset)
                {
                    EngineLoop.Register(asset);
                }
                return copy;
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CopyStructure(sourceRoot, map, pairs);
            root.name = sourceRoot.name + "(Clone)";

            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                if (pair.Key is ISerializationCallbackReceiver receiver)
                {
                    CallSafely(receiver.OnBeforeSerialize);
                }
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyState(pair.Key, pair.Value, map);
            }
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                if (pair.Value is ISerializationCallbackReceiver receiver)
                {
                    CallSafely(receiver.OnAfterDeserialize);
                }
            }

            Transform rootTransform = root.transform;
            if (Object.IsAlive(parent))
            {
                Transform source = sourceRoot.transform;
                Vector3 worldPosition = source.position;
                Quaternion worldRotation = source.rotation;
                Vector3 worldScale = source.lossyScale;
                rootTransform._parent = parent;
                parent._children.Add(rootTransform);
                root._isAsset = parent.gameObject._isAsset;
                if (worldPositionStays)
                {
                    rootTransform.position = worldPosition;
                    rootTransform.rotation = worldRotation;
                    Vector3 parentScale = parent.lossyScale;
                    rootTransform._localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
                }
            }
            else
            {
                rootTransform._localPosition = sourceRoot.transform.position;
                rootTransform._localRotation = sourceRoot.transform.rotation;
                SceneManager.AddRoot(root);
            }
            if (hasPose)
            {
                rootTransform.position = position;
                rootTransform.rotation = rotation;
            }

            if (!root._isAsset)
            {
                foreach (KeyValuePair<Component, Component> pair in pairs)
                {
                    if (pair.Value is MonoBehaviour behaviour)
                    {
                        EngineLoop.Register(behaviour);
                    }
                }
                if (root.activeInHierarchy)
                {
                    EngineLoop.PropagateActivation(root, true);
                }
            }
            else
            {
                MarkAsset(root);
            }
            return original is GameObject ? root : map[original];
        }

        private static void MarkAsset(GameObject go)
        {
            go._isAsset = true;
            foreach (Transform child in go.transform._children)
            {
                MarkAsset(child.gameObject);
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        private static void CallSafely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogScriptException(e);
            }
        }

        // New GameObjects and blank components of the same types, in the same hierarchy; no message is sent yet.
        private static GameObject CopyStructure(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(source.name, false, source.transform is RectTransform);
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, go.transform));
            foreach (Component component in source._components)
            {
                if (component is Transform || component._destroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.gameObject = go;
                go._components.Add(copy);
                map[component] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(component, copy));
            }
            foreach (Transform child in source.transform._children)
            {
                GameObject childCopy = CopyStructure(child.gameObject, map, pairs);
                childCopy.transform._parent = go.transform;
                go.transform._children.Add(childCopy.transform);
            }
            return go;
        }

        private static void CopyState(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Transform sourceTransform)
            {
                Transform targetTransform = (Transform)target;
                targetTransform._localPosition = sourceTransform._localPosition;
                targetTransform._localRotation = sourceTransform._localRotation;
                targetTransform._localScale = sourceTransform._localScale;
                if (source is RectTransform sourceRect && target is RectTransform targetRect)
                {
                    targetRect._sizeDelta = sourceRect._sizeDelta;
                    targetRect._pivot = sourceRect._pivot;
                }
            }
            if (source is Behaviour sourceBehaviour)
            {
                ((Behaviour)target)._enabled = sourceBehaviour._enabled;
            }
            foreach (FieldInfo field in SerializedFields.Of(source.GetType(), true))
            {
                if (TryCopyValue(field.GetValue(source), map, 0, out object copy))
                {
                    field.SetValue(target, copy);
                }
            }
        }

        // The value a copy gets: references into the copied hierarchy re-pointed, serialized values copied; false
        // when the value is not carried by Unity's serialization (the copy keeps its own).
        private static bool TryCopyValue(object value, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = value;
            // A null value stays null in the copy here, while Unity's serializer gives a null
            // field of a serializable class, list or array type a new empty instance.
            if (value == null)
            {
                return true;
            }
            if (value is Object reference)
            {
                if (map.TryGetValue(reference, out Object mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return true;
            }
            if (IsUnityEvent(type))
            {
                // Only the calls set in the inspector are serialized: the copy gets them, pointed at the copies.
                UnityEventBase copiedEvent = (UnityEventBase)Activator.CreateInstance(type);
                foreach (PersistentCall call in ((UnityEventBase)value)._persistentCalls)
                {
                    copiedEvent._persistentCalls.Add(call.Remap(target => map.TryGetValue(target, out Object mapped) ? mapped : target));
                }
                copy = copiedEvent;
                return true;
            }
            if (value is Delegate || depth >= MaxDepth)
            {
                return false;
            }
            if (value is Array array)
            {
                if (array.Rank != 1)
                {
                    return false;
                }
                Array copiedArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object element = array.GetValue(i);
                    copiedArray.SetValue(TryCopyValue(element, map, depth + 1, out object copiedElement) ? copiedElement : element, i);
                }
                copy = copiedArray;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    list.Add(TryCopyValue(element, map, depth + 1, out object copiedElement) ? copiedElement : element);
                }
                copy = list;
                return true;
            }
            if (type.IsValueType)
            {
                if (SerializedFields.IsSerializableClass(type))
                {
                    CopyFields(value, value, map, depth);
                }
                return true;
            }
            if (SerializedFields.IsSerializableClass(type))
            {
                // The new instance has the value's runtime type, so a subclass held in a
                // base-typed field stays a subclass; Unity's serializer, without
                // SerializeReference, rebuilds it as the field's declared type and drops the
                // subclass's own fields.
                object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                CopyFields(value, instance, map, depth);
                copy = instance;
                return true;
            }
            return false;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields.Of(source.GetType(), true))
            {
                if (TryCopyValue(field.GetValue(source), map, depth + 1, out object copy))
                {
                    field.SetValue(target, copy);
                }
            }
        }

        private static bool IsUnityEvent(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.Events")
                {
                    return true;
                }
            }
            return false;
        }
    }
}
