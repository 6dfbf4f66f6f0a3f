// Stand-in for the Unity engine: UnityEngine.GameObject (components, activation, tags, search).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal SceneData _scene;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            AttachTransform(new Transform());
            SceneManager.AddRoot(this);
        }

        // A GameObject not placed in any scene yet (used by Instantiate and the placeholders).
        internal GameObject(string name, bool isAsset, bool rectTransform)
        {
            this.name = name;
            _isAsset = isAsset;
            AttachTransform(rectTransform ? new RectTransform() : new Transform());
        }

        public Transform transform { get; internal set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf)
                {
                    return false;
                }
                Transform parent = transform.parent;
                return ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy;
            }
        }

        // Active in the running game: in a scene (not a prefab asset), not destroyed, active in the hierarchy.
        internal bool IsLiveActive
        {
            get { return !_isAsset && !_destroyed && activeInHierarchy; }
        }

        public string tag
        {
            get { return _tag; }
            // Any string is stored as the tag here, unlike Unity, which throws a UnityException
            // when the tag is not defined in the project's tag list.
            set { _tag = value; }
        }

        /// <summary>
        /// Any int is stored here, unlike Unity, which logs an error and keeps the old layer when
        /// the value falls outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public Scene scene
        {
            get { return new Scene(transform.root.gameObject._scene); }
        }

        private void AttachTransform(Transform t)
        {
            t.gameObject = this;
            transform = t;
            _components.Insert(0, t);
        }

        public bool CompareTag(string tag)
        {
            return _tag == tag;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool before = activeInHierarchy;
            _activeSelf = value;
            bool after = activeInHierarchy;
            if (before != after)
            {
                EngineLoop.PropagateActivation(this, after);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: " + componentType + " is not a component type that can be added");
                return null;
            }
            if (componentType == typeof(Transform))
            {
                return transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return ToRectTransform();
            }
            foreach (object attribute in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in ((RequireComponent)attribute).Types)
                {
                    if (required != null && GetComponent(required) == null && !required.IsAbstract)
                    {
                        AddComponent(required);
                    }
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.gameObject = this;
            _components.Add(component);
            Placeholders.FillValues(component);
            if (component is MonoBehaviour behaviour && !_isAsset)
            {
                EngineLoop.Register(behaviour);
                if (IsLiveActive)
                {
                    EngineLoop.Awaken(behaviour);
                }
            }
            return component;
        }

        // Unity gives UI objects a RectTransform in place of the Transform.
        private RectTransform ToRectTransform()
        {
            if (transform is RectTransform existing)
            {
                return existing;
            }
            Transform old = transform;
            RectTransform rect = new RectTransform();
            rect.gameObject = this;
            rect.TakeOver(old);
            _components[_components.IndexOf(old)] = rect;
            transform = rect;
            old._destroyed = true;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            GetComponents(result);
            return result.ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            foreach (Component component in _components)
            {
                if (component is T found)
                {
                    results.Add(found);
                }
            }
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(transform, includeInactive, result, true);
            return result.Count > 0 ? result[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(transform, includeInactive, result, false);
            return result.ToArray();
        }

        private static bool CollectInChildren<T>(Transform node, bool includeInactive, List<T> result, bool firstOnly)
        {
            GameObject go = node.gameObject;
            if (!includeInactive && !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component component in go._components)
            {
                if (component is T found)
                {
                    result.Add(found);
                    if (firstOnly)
                    {
                        return true;
                    }
                }
            }
            foreach (Transform child in node._children)
            {
                if (CollectInChildren(child, includeInactive, result, firstOnly))
                {
                    return true;
                }
            }
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform node = transform; !ReferenceEquals(node, null); node = node.parent)
            {
                if (!node.gameObject.activeInHierarchy)
                {
                    continue;
                }
                T found = node.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            if (name != null && name.Contains("/"))
            {
                string path = name.TrimStart('/');
                int slash = path.IndexOf('/');
                string rootName = slash < 0 ? path : path.Substring(0, slash);
                foreach (GameObject root in SceneManager.AllRoots())
                {
                    if (root.name != rootName || !root.activeInHierarchy)
                    {
                        continue;
                    }
                    Transform found = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
                return null;
            }
            foreach (GameObject go in SceneManager.AllGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // A tag that is not defined gives null in this stub, unlike Unity, which throws a
            // UnityException.
            foreach (GameObject go in SceneManager.AllGameObjects())
            {
                if (go._tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in SceneManager.AllGameObjects())
            {
                if (go._tag == tag && go.activeInHierarchy)
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
