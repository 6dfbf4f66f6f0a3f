/*
 * Singleton registry of UI views, one per component type, all placed under a single canvas.
 * Preload loads the prefab at Resources path UI/<type name>, instantiates it inactive under the
 * canvas and stores its component of that type. Show, GetOrCreate and the other methods go through
 * that map, so callers never hold prefab references. Show moves a view to the front, activates it
 * and raises OnSetAsLastSibling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimpleUI
{
    public class SimpleUI : SingletonMonoBehaviour<SimpleUI>
    {
        [SerializeField] private Canvas _canvas;

        /// <summary>
        /// A value can become null in Unity's sense once its object is destroyed outside
        /// Destroy&lt;T&gt;; Preload clears such entries before reloading.
        /// </summary>
        private Dictionary<Type, Component> _views = new Dictionary<Type, Component>();

        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event Action<Type> OnSetAsLastSibling = (t) => { };

        public T GetOrCreate<T>() where T : Component
        {
            Preload<T>();
            return Get<T>();
        }

        /// <summary>
        /// Returns null for a type that has not been preloaded; it never loads anything.
        /// </summary>
        public T Get<T>() where T : Component
        {
            if (_views.ContainsKey(typeof(T)))
            {
                return _views[typeof(T)] as T;
            }

            return null;
        }

        public Canvas GetCanvas()
        {
            return _canvas;
        }

        public void Preload<T>() where T : Component
        {
            if (_views.ContainsKey(typeof(T)))
            {
                // A destroyed view compares equal to null, so the stale entry is dropped and the
                // prefab is loaded again.
                if (_views[typeof(T)] == null)
                {
                    _views.Remove(typeof(T));
                }
                else
                {
                    return;
                }
            }

            var prefab = Resources.Load("UI/" + typeof(T).Name);
            if (prefab == null)
            {
                throw new Exception("try to load null UI/" + typeof(T).Name);
            }

            var go = Instantiate(prefab, _canvas.transform, false) as GameObject;
            if (go == null)
            {
                throw new Exception("try to instaniate null UI/" + typeof(T).Name);
            }

            go.SetActive(false);
            // If the prefab lacks a T component, the stored value is null: Show then throws, and
            // the next Preload reloads the prefab.
            _views.Add(typeof(T), go.GetComponent<T>());
        }

        public void Show<T>() where T : Component
        {
            Preload<T>();
            // Being last among the canvas children draws the view above the others.
            Get<T>().transform.SetAsLastSibling();
            Get<T>().gameObject.SetActive(true);

            OnSetAsLastSibling(typeof(T));
        }

        public void Hide<T>() where T : Component
        {
            var obj = Get<T>();
            if (obj != null)
            {
                obj.gameObject.SetActive(false);
            }
        }

        public void Destroy<T>() where T : Component
        {
            var obj = Get<T>();
            if (obj != null)
            {
                Destroy(obj.gameObject);
                _views.Remove(typeof(T));
            }
        }

        /// <summary>
        /// Only hides the views; they stay registered for the next Show.
        /// </summary>
        public void CloseAll()
        {
            foreach (KeyValuePair<Type, Component> view in _views)
            {
                view.Value.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// True only when T is loaded and active and no other active view has a higher sibling
        /// index, meaning it is the topmost open view.
        /// </summary>
        public bool IsLastActiveSibling<T>() where T : Component
        {
            if (!_views.ContainsKey(typeof(T)))
            {
                return false;
            }

            var cmp = _views[typeof(T)] as T;

            if (!cmp.gameObject.activeInHierarchy)
            {
                return false;
            }

            var lastSibling = cmp.transform.GetSiblingIndex();
            foreach (var view in _views)
            {
                if (view.Value.gameObject.activeInHierarchy && view.Value.transform.GetSiblingIndex() > lastSibling)
                {
                    return false;
                }
            }


            return true;
        }

        public bool IsActiveAny()
        {
            foreach (var view in _views)
            {
                if (view.Value.gameObject.activeInHierarchy)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
