// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (empty scenes by name; loading one destroys the old scene's objects).
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Tracks the loaded scenes, each with its root transforms, plus an unnamed active scene made
    /// on first use and a separate DontDestroyOnLoad scene. Any name can be loaded, since Load
    /// appends an unknown name to the build list, whereas Unity refuses a scene that is not in the
    /// build settings.
    /// </summary>
    public static class SceneManager
    {
        private sealed class AsyncLoad
        {
            public AsyncOperation Operation;
            public string Name;
            public LoadSceneMode Mode;
        }

        private const string DontDestroyOnLoadName = "DontDestroyOnLoad";

        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<string> _buildNames = new List<string>();
        private static readonly List<AsyncLoad> _asyncLoads = new List<AsyncLoad>();
        private static readonly List<Action> _deferred = new List<Action>();
        private static SceneData _active;
        private static SceneData _dontDestroyOnLoad;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static event UnityAction<Scene, Scene> activeSceneChanged;

        private static SceneData Active
        {
            get
            {
                if (_active == null)
                {
                    // A new scene that was never saved has no name.
                    _active = new SceneData(string.Empty, -1);
                    _active.IsLoaded = true;
                    _loaded.Add(_active);
                }
                return _active;
            }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Active);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (SceneData scene in _loaded)
            {
                if (scene.Name == name)
                {
                    return new Scene(scene);
                }
            }
            return new Scene(null);
        }

        // New objects go into the active scene, as in Unity.
        public static bool SetActiveScene(Scene scene)
        {
            // The scene is looked up by its name, so of two loaded scenes with the same name the
            // first one is made active; Unity goes by the scene itself, not its name.
            SceneData data = _loaded.Find(s => s.Name == scene.name);
            if (data == null)
            {
                return false;
            }
            SceneData previous = Active;
            _active = data;
            if (previous != data)
            {
                RaiseActiveSceneChanged(previous, data);
            }
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Inside a frame the load happens at the frame's end, as Unity loads at the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (EngineLoop.InFrame)
            {
                _deferred.Add(() => Load(sceneName, mode));
            }
            else
            {
                // Outside a frame the scene loads before this call returns, unlike Unity, where
                // LoadScene always loads in the next frame.
                Load(sceneName, mode);
            }
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation();
            _asyncLoads.Add(new AsyncLoad { Operation = operation, Name = sceneName, Mode = mode });
            return operation;
        }

        public static bool UnloadScene(string sceneName)
        {
            SceneData scene = _loaded.Find(s => s.Name == sceneName);
            if (scene == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return false;
            }
            if (_loaded.Count == 1)
            {
                Debug.LogError("Unloading the last loaded scene " + sceneName + " is not supported");
                return false;
            }
            Unload(scene);
            if (scene == _active)
            {
                _active = _loaded[0];
                RaiseActiveSceneChanged(scene, _active);
            }
            return true;
        }

        // A root object goes over into another loaded scene, and is unloaded with it.
        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            if (!scene.isLoaded || !ReferenceEquals(go.transform.parent, null))
            {
                Debug.LogError("MoveGameObjectToScene needs a root object and a loaded scene");
                return;
            }
            RemoveRoot(go);
            AddRootTo(go, scene.Data);
        }

        internal static int ActiveBuildIndex
        {
            get { return Active.BuildIndex; }
        }

        internal static void LoadScene(int buildIndex, LoadSceneMode mode)
        {
            if (buildIndex < 0 || buildIndex >= _buildNames.Count)
            {
                Debug.LogError("Scene with build index: " + buildIndex + " couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            LoadScene(_buildNames[buildIndex], mode);
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            int buildIndex = _buildNames.IndexOf(sceneName);
            if (buildIndex < 0)
            {
                _buildNames.Add(sceneName);
                buildIndex = _buildNames.Count - 1;
            }
            SceneData previous = Active;
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _loaded.ToArray())
                {
                    Unload(old);
                }
            }
            SceneData scene = new SceneData(sceneName, buildIndex);
            scene.IsLoaded = true;
            _loaded.Add(scene);
            if (mode == LoadSceneMode.Single)
            {
                _active = scene;
                Time.MarkLevelLoad();
                RaiseActiveSceneChanged(previous, scene);
            }
            foreach (Delegate handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    ((UnityAction<Scene, LoadSceneMode>)handler)(new Scene(scene), mode);
                }
                catch (Exception e)
                {
                    Debug.LogScriptException(e);
                }
            }
        }

        private static void RaiseActiveSceneChanged(SceneData from, SceneData to)
        {
            foreach (Delegate handler in activeSceneChanged?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    ((UnityAction<Scene, Scene>)handler)(new Scene(from), new Scene(to));
                }
                catch (Exception e)
                {
                    Debug.LogScriptException(e);
                }
            }
        }

        private static void Unload(SceneData scene)
        {
            foreach (Transform root in scene.Roots.ToArray())
            {
                EngineLoop.DestroyNow(root.gameObject);
            }
            scene.Roots.Clear();
            scene.IsLoaded = false;
            _loaded.Remove(scene);
        }

        // Called at the start of a frame: pending asynchronous loads progress, and the first ready one loads.
        internal static void UpdateAsyncLoads()
        {
            while (_asyncLoads.Count > 0)
            {
                AsyncLoad load = _asyncLoads[0];
                if (load.Operation.progress < 0.9f)
                {
                    // Progress rises by fixed steps of 0.3 per frame and stops at 0.9, so a load
                    // taken from the queue's head finishes no sooner than its fourth frame (0.3,
                    // 0.6, 0.9, then load); in Unity progress follows the actual loading.
                    load.Operation.progress = Math.Min(0.9f, load.Operation.progress + 0.3f);
                    return;
                }
                if (!load.Operation.allowSceneActivation)
                {
                    return;
                }
                _asyncLoads.RemoveAt(0);
                Load(load.Name, load.Mode);
                load.Operation.progress = 1f;
                load.Operation.isDone = true;
            }
        }

        // Called at the end of a frame: the loads asked for during the frame.
        internal static void RunDeferredLoads()
        {
            for (int pass = 0; pass < 8 && _deferred.Count > 0; pass++)
            {
                Action[] loads = _deferred.ToArray();
                _deferred.Clear();
                foreach (Action load in loads)
                {
                    load();
                }
            }
        }

        internal static void AddRoot(GameObject go)
        {
            AddRootTo(go, Active);
        }

        internal static void AddRootTo(GameObject go, SceneData scene)
        {
            if (go._isAsset)
            {
                return;
            }
            if (scene == null || (!scene.IsLoaded && scene != _dontDestroyOnLoad))
            {
                scene = Active;
            }
            scene.Roots.Add(go.transform);
            go._scene = scene;
        }

        internal static void RemoveRoot(GameObject go)
        {
            if (go._scene != null)
            {
                go._scene.Roots.Remove(go.transform);
            }
        }

        internal static List<Transform> RootListOf(GameObject go)
        {
            return go._scene != null ? go._scene.Roots : null;
        }

        internal static void ReplaceRootTransform(Transform old, Transform replacement)
        {
            List<Transform> roots = RootListOf(old.gameObject);
            int index = roots != null ? roots.IndexOf(old) : -1;
            if (index >= 0)
            {
                roots[index] = replacement;
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (_dontDestroyOnLoad == null)
            {
                _dontDestroyOnLoad = new SceneData(DontDestroyOnLoadName, -1);
                _dontDestroyOnLoad.IsLoaded = true;
            }
            if (root._scene == _dontDestroyOnLoad || root._isAsset)
            {
                return;
            }
            RemoveRoot(root);
            _dontDestroyOnLoad.Roots.Add(root.transform);
            root._scene = _dontDestroyOnLoad;
        }

        internal static List<GameObject> AllRoots()
        {
            List<GameObject> roots = new List<GameObject>();
            foreach (SceneData scene in _loaded)
            {
                foreach (Transform root in scene.Roots)
                {
                    roots.Add(root.gameObject);
                }
            }
            if (_dontDestroyOnLoad != null)
            {
                foreach (Transform root in _dontDestroyOnLoad.Roots)
                {
                    roots.Add(root.gameObject);
                }
            }
            return roots;
        }

        // Every GameObject of the loaded scenes, depth first.
        internal static List<GameObject> AllGameObjects()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in AllRoots())
            {
                Collect(root.transform, all);
            }
            return all;
        }

        private static void Collect(Transform node, List<GameObject> all)
        {
            all.Add(node.gameObject);
            foreach (Transform child in node._children)
            {
                Collect(child, all);
            }
        }

        internal static void ResetScenes()
        {
            _loaded.Clear();
            _buildNames.Clear();
            _asyncLoads.Clear();
            _deferred.Clear();
            _active = null;
            _dontDestroyOnLoad = null;
            sceneLoaded = KeepPlainHandlers(sceneLoaded);
            activeSceneChanged = KeepPlainHandlers(activeSceneChanged);
        }

        // The scripts' handlers go with their objects; those of plain classes live as long as the process.
        private static T KeepPlainHandlers<T>(T handlers) where T : Delegate
        {
            Delegate kept = null;
            foreach (Delegate handler in handlers?.GetInvocationList() ?? new Delegate[0])
            {
                if (!(handler.Target is Object))
                {
                    kept = Delegate.Combine(kept, handler);
                }
            }
            return (T)kept;
        }
    }
}
