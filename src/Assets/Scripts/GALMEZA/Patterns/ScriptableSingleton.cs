/*
 * Gives a ScriptableObject subclass a single shared instance. Instance returns the cached one,
 * otherwise searches loaded objects of the type, and otherwise creates a fresh one with
 * CreateInstance. HasInstance and IsDestroyed only check whether the cached reference is set.
 * OnDestroy clears that reference, so the next access searches or creates again.
 */
using UnityEngine;
using System;

namespace GALMEZA.Patterns
{
    /// <summary>
    /// The root element for all singletons.
    /// </summary>
    public abstract class ScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
    {
        private static T _instance = null;

        private static bool applicationIsQuitting = false;

        [Obsolete("instance is deprectaed, plase use Instance instaed")]
        public static T instance
        {
            get
            {
                return Instance;
            }
        }

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                }

                if (_instance == null)
                {
                    _instance = CreateInstance<T>();
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return !IsDestroyed; }
        }
        public static bool IsDestroyed
        {
            get
            {
                return _instance == null;
            }
        }      

        protected virtual void OnDestroy()
        {
            _instance = null;
            applicationIsQuitting = true;
        }
    }
}
