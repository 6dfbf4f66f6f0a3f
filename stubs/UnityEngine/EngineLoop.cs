// Stand-in for the Unity engine: the player loop (Start, Update, Invoke timers, coroutines, LateUpdate, then the frame's destroys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Game time moves only when Frame is called, by a fixed step per call, and each stage runs
    /// exactly once per call in a set order; Unity instead drives its own loop from real time.
    /// </summary>
    public static class EngineLoop
    {
        // The game time one frame adds (scaled by Time.timeScale).
        internal const float FrameStep = 0.02f;

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Rate;
            public bool Cancelled;
        }

        private sealed class TimedDestroy
        {
            public Object Target;
            public double Time;
        }

        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly List<TimedDestroy> _timedDestroys = new List<TimedDestroy>();
        private static readonly List<ScriptableObject> _scriptableObjects = new List<ScriptableObject>();
        private static bool _inFrame;
        private static bool _initializersRun;
        private static bool _quitRaised;

        public static bool QuitRequested { get; internal set; }

        internal static bool InFrame
        {
            get { return _inFrame; }
        }

        public static void Frame()
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("EngineLoop.Frame can't run inside a frame");
            }
            _inFrame = true;
            try
            {
                Time.Advance(FrameStep);
                Input.NextFrame();
                if (!_initializersRun)
                {
                    _initializersRun = true;
                    RunRuntimeInitializers();
                }
                SceneManager.UpdateAsyncLoads();
                RunStarts();
                // FixedUpdate and one physics step run exactly once per Frame call; Unity runs
                // them zero or more times per frame so that they keep pace with the fixed
                // timestep.
                RunMessage("FixedUpdate");
                Physics.Simulate();
                RunMessage("Update");
                RunInvokes();
                RunCoroutines(false);
                Animator.SendClipEvents();
                RunMessage("LateUpdate");
                RunCoroutines(true);
                RunTimedDestroys();
                FlushDestroyQueue();
                SceneManager.RunDeferredLoads();
                FlushDestroyQueue();
                _behaviours.RemoveAll(b => b._destroyed);
                _coroutines.RemoveAll(c => c.IsDone);
                _invokes.RemoveAll(e => e.Cancelled);
                if (QuitRequested && !_quitRaised)
                {
                    _quitRaised = true;
                    foreach (MonoBehaviour behaviour in _behaviours.ToArray())
                    {
                        if (!behaviour._destroyed && behaviour._awakeCalled)
                        {
                            Messages.Send(behaviour, "OnApplicationQuit");
                        }
                    }
                }
                PlayerPrefs.Flush();
            }
            finally
            {
                _inFrame = false;
            }
        }

        // Destroys every object and clears scenes, time, timers, caches and the loaded PlayerPrefs.
        public static void Reset()
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("EngineLoop.Reset can't run inside a frame");
            }
            foreach (GameObject root in SceneManager.AllRoots())
            {
                DestroyNow(root);
            }
            foreach (ScriptableObject asset in _scriptableObjects.ToArray())
            {
                DestroyNow(asset);
            }
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroyQueue.Clear();
            _timedDestroys.Clear();
            _scriptableObjects.Clear();
            SceneManager.ResetScenes();
            Time.Reset();
            PlayerPrefs.ClearCache();
            Resources.ClearCache();
            Physics.Reset();
            Animator.ClearClipEvents();
            Input.ResetTouches();
            QuitRequested = false;
            _quitRaised = false;
            _initializersRun = false;
        }

        internal static void Register(MonoBehaviour behaviour)
        {
            _behaviours.Add(behaviour);
        }

        internal static void Register(ScriptableObject asset)
        {
            _scriptableObjects.Add(asset);
        }

        // Awake once, then OnEnable when the object is active and the script enabled.
        internal static void Awaken(MonoBehaviour behaviour)
        {
            if (!behaviour._awakeCalled)
            {
                behaviour._awakeCalled = true;
                Messages.Send(behaviour, "Awake");
            }
            if (!behaviour._destroyed && behaviour._enabled && behaviour.gameObject.IsLiveActive)
            {
                Enable(behaviour);
            }
        }

        internal static void Enable(MonoBehaviour behaviour)
        {
            if (behaviour._enableCalled)
            {
                return;
            }
            behaviour._enableCalled = true;
            Messages.Send(behaviour, "OnEnable");
        }

        internal static void Disable(MonoBehaviour behaviour)
        {
            if (!behaviour._enableCalled)
            {
                return;
            }
            behaviour._enableCalled = false;
            Messages.Send(behaviour, "OnDisable");
        }

        // Runs Awake/OnEnable (or OnDisable) down a hierarchy whose active state changed.
        internal static void PropagateActivation(GameObject go, bool active)
        {
            if (go._isAsset || go._destroyed)
            {
                return;
            }
            foreach (Component component in go._components.ToArray())
            {
                if (!(component is MonoBehaviour behaviour) || behaviour._destroyed)
                {
                    continue;
                }
                if (active)
                {
                    if (go.activeInHierarchy)
                    {
                        Awaken(behaviour);
                    }
                }
                else
                {
                    Disable(behaviour);
                    StopCoroutines(behaviour, null, null);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    PropagateActivation(child.gameObject, active);
                }
            }
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour behaviour in _behaviours.ToArray())
                {
                    if (!behaviour._destroyed && behaviour._awakeCalled && !behaviour._startCalled
                        && behaviour._enabled && behaviour.gameObject.IsLiveActive)
                    {
                        behaviour._startCalled = true;
                        any = true;
                        Messages.Send(behaviour, "Start");
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void RunMessage(string message)
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToArray())
            {
                if (behaviour._destroyed || !behaviour._startCalled || !behaviour._enabled)
                {
                    continue;
                }
                MethodInfo method = Messages.Find(behaviour.GetType(), message);
                if (method != null && behaviour.gameObject.IsLiveActive)
                {
                    Messages.Call(behaviour, method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        // Stops the owner's coroutines: the one running that routine, that coroutine, or all of them.
        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
        {
            foreach (Coroutine running in _coroutines)
            {
                if (!ReferenceEquals(running.Owner, owner))
                {
                    continue;
                }
                if (coroutine != null && !ReferenceEquals(running, coroutine))
                {
                    continue;
                }
                if (routine != null && !ReferenceEquals(running.Routine, routine))
                {
                    continue;
                }
                running.Stop();
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.IsDone)
                {
                    continue;
                }
                if (!Object.IsAlive(coroutine.Owner))
                {
                    coroutine.Stop();
                    continue;
                }
                if (coroutine.IsReady(endOfFrame))
                {
                    coroutine.Advance();
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            if (repeatRate >= 0f && repeatRate <= 0.00001f)
            {
                Debug.LogError("Invoke repeat rate has to be larger than 0.00001F");
                return;
            }
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.TimeAsDouble + time, Rate = repeatRate });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            foreach (InvokeEntry entry in _invokes)
            {
                if (ReferenceEquals(entry.Owner, owner))
                {
                    entry.Cancelled = true;
                }
            }
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in _invokes.ToArray())
            {
                if (entry.Cancelled)
                {
                    continue;
                }
                if (!Object.IsAlive(entry.Owner))
                {
                    entry.Cancelled = true;
                    continue;
                }
                if (!Time.HasReached(entry.Time, false))
                {
                    continue;
                }
                if (entry.Rate < 0f)
                {
                    entry.Cancelled = true;
                }
                else
                {
                    entry.Time += entry.Rate;
                }
                MethodInfo method = Messages.Find(entry.Owner.GetType(), entry.Method);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
                    entry.Cancelled = true;
                    continue;
                }
                Messages.Call(entry.Owner, method);
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            if (delay > 0f)
            {
                _timedDestroys.Add(new TimedDestroy { Target = target, Time = Time.TimeAsDouble + delay });
            }
            else if (!_destroyQueue.Contains(target))
            {
                _destroyQueue.Add(target);
            }
        }

        private static void RunTimedDestroys()
        {
            for (int i = _timedDestroys.Count - 1; i >= 0; i--)
            {
                if (Time.HasReached(_timedDestroys[i].Time, false))
                {
                    QueueDestroy(_timedDestroys[i].Target, 0f);
                    _timedDestroys.RemoveAt(i);
                }
            }
        }

        private static void FlushDestroyQueue()
        {
            for (int pass = 0; pass < 16 && _destroyQueue.Count > 0; pass++)
            {
                Object[] targets = _destroyQueue.ToArray();
                _destroyQueue.Clear();
                foreach (Object target in targets)
                {
                    DestroyNow(target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!Object.IsAlive(target))
            {
                return;
            }
            if (target is GameObject go)
            {
                if (go.activeInHierarchy && !go._isAsset)
                {
                    DisableTree(go);
                }
                DestroyTree(go);
                go.transform.Detach();
            }
            else if (target is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + target.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
            }
            else if (target is Component component)
            {
                DestroyComponent(component);
                component.gameObject._components.Remove(component);
            }
            else
            {
                if (target is ScriptableObject)
                {
                    Messages.Send(target, "OnDisable");
                    Messages.Send(target, "OnDestroy");
                    _scriptableObjects.Remove((ScriptableObject)target);
                }
                target._destroyed = true;
            }
        }

        private static void DisableTree(GameObject go)
        {
            foreach (Component component in go._components.ToArray())
            {
                if (component is MonoBehaviour behaviour && !behaviour._destroyed)
                {
                    Disable(behaviour);
                }
            }
            foreach (Transform child in go.transform._children.ToArray())
            {
                DisableTree(child.gameObject);
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component component in go._components.ToArray())
            {
                DestroyComponent(component);
            }
            go._destroyed = true;
            foreach (Transform child in go.transform._children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component._destroyed)
            {
                return;
            }
            if (component is MonoBehaviour behaviour)
            {
                Disable(behaviour);
                StopCoroutines(behaviour, null, null);
                CancelInvokes(behaviour);
                if (behaviour._awakeCalled)
                {
                    Messages.Send(behaviour, "OnDestroy");
                }
            }
            component._destroyed = true;
        }

        // Live objects of a type (a GameObject, a component or interface, a ScriptableObject) on active GameObjects.
        internal static IEnumerable<Object> FindObjects(Type type)
        {
            bool wantsGameObjects = type == typeof(GameObject);
            bool wantsComponents = typeof(Component).IsAssignableFrom(type) || type.IsInterface;
            if (wantsGameObjects || wantsComponents)
            {
                foreach (GameObject go in SceneManager.AllGameObjects())
                {
                    if (!go.activeInHierarchy || go._destroyed)
                    {
                        continue;
                    }
                    if (wantsGameObjects)
                    {
                        yield return go;
                        continue;
                    }
                    foreach (Component component in go._components.ToArray())
                    {
                        if (type.IsInstanceOfType(component) && !component._destroyed)
                        {
                            yield return component;
                        }
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface)
            {
                foreach (ScriptableObject asset in _scriptableObjects.ToArray())
                {
                    if (type.IsInstanceOfType(asset) && !asset._destroyed)
                    {
                        yield return asset;
                    }
                }
            }
        }

        // Static methods marked [RuntimeInitializeOnLoadMethod]: those before the scene load first, then the others.
        private static void RunRuntimeInitializers()
        {
            List<MethodInfo> before = new List<MethodInfo>();
            List<MethodInfo> after = new List<MethodInfo>();
            // Both groups run inside the first Frame call, just before that frame's Start calls;
            // Unity runs AfterSceneLoad methods only after the first scene has loaded and its
            // objects have had Awake.
            foreach (Type type in TypeScan.GameTypes())
            {
                foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    RuntimeInitializeOnLoadMethodAttribute attribute = method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                    if (attribute == null || method.GetParameters().Length != 0 || method.ContainsGenericParameters)
                    {
                        continue;
                    }
                    (attribute.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(method);
                }
            }
            before.AddRange(after);
            foreach (MethodInfo method in before)
            {
                try
                {
                    method.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
                }
                catch (Exception e)
                {
                    Debug.LogScriptException(e);
                }
            }
        }
    }
}
