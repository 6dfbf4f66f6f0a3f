// Stand-in for the SmartPool plug-in: SmartPool, a pool of instantiated objects. Despawn deactivates an object and keeps it; Spawn reuses a kept copy of the prefab or instantiates a new one.
using System.Collections.Generic;
using UnityEngine;

public class SmartPool : MonoBehaviour
{
    [SerializeField] private List<GameObject> _prefabsById = new List<GameObject>();

    private static SmartPool _instance;

    private readonly Dictionary<GameObject, GameObject> _prefabOfSpawned = new Dictionary<GameObject, GameObject>();
    private readonly Dictionary<GameObject, List<GameObject>> _kept = new Dictionary<GameObject, List<GameObject>>();
    private readonly Dictionary<GameObject, float> _despawnTimes = new Dictionary<GameObject, float>();
    private int _purgeAt = 256;

    public static SmartPool Instance
    {
        get
        {
            if (_instance == null)
            {
                new GameObject("SmartPool").AddComponent<SmartPool>();
            }
            return _instance;
        }
    }

    public GameObject Spawn(GameObject prefab)
    {
        if (!CheckPrefab(prefab))
        {
            return null;
        }

        var obj = TakeKept(prefab);
        if (obj == null)
        {
            return Register(Object.Instantiate(prefab), prefab);
        }

        obj.transform.SetParent(null, false);
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.transform.localRotation = prefab.transform.localRotation;
        obj.transform.localScale = prefab.transform.localScale;
        obj.SetActive(true);
        return obj;
    }

    public GameObject Spawn(GameObject prefab, Transform parent, Vector3 localScale)
    {
        if (!CheckPrefab(prefab))
        {
            return null;
        }

        var obj = TakeKept(prefab);
        if (obj == null)
        {
            obj = Register(Object.Instantiate(prefab, parent), prefab);
            obj.transform.localScale = localScale;
            return obj;
        }

        obj.transform.SetParent(parent, false);
        obj.transform.localPosition = prefab.transform.localPosition;
        obj.transform.localRotation = prefab.transform.localRotation;
        obj.transform.localScale = localScale;
        obj.SetActive(true);
        return obj;
    }

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (!CheckPrefab(prefab))
        {
            return null;
        }

        var obj = TakeKept(prefab);
        if (obj == null)
        {
            return Register(Object.Instantiate(prefab, position, rotation), prefab);
        }

        obj.transform.SetParent(null, false);
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        obj.transform.localScale = prefab.transform.localScale;
        obj.SetActive(true);
        return obj;
    }

    public GameObject Spawn(int id, Vector3 position, Quaternion rotation)
    {
        var prefab = id >= 0 && id < _prefabsById.Count ? _prefabsById[id] : null;
        if (prefab == null)
        {
            Debug.LogError("SmartPool: no prefab is registered for id " + id);
            return null;
        }

        return Spawn(prefab, position, rotation);
    }

    public void Despawn(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        _despawnTimes.Remove(obj);
        GameObject prefab;
        if (!_prefabOfSpawned.TryGetValue(obj, out prefab))
        {
            // Not made by the pool: no prefab to reuse it for. It leaves its parent at once, as a despawned object does.
            obj.SetActive(false);
            obj.transform.SetParent(transform, false);
            Object.Destroy(obj);
            return;
        }

        var kept = GetKeptList(prefab);
        if (kept.Contains(obj))
        {
            return;
        }

        obj.SetActive(false);
        obj.transform.SetParent(transform, false);
        kept.Add(obj);
    }

    public void Despawn(GameObject obj, float delay)
    {
        if (obj == null)
        {
            return;
        }

        if (delay <= 0f)
        {
            Despawn(obj);
            return;
        }

        _despawnTimes[obj] = Time.time + delay;
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
    }

    private void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    private void Update()
    {
        if (_despawnTimes.Count == 0)
        {
            return;
        }

        var due = new List<GameObject>();
        foreach (var pair in _despawnTimes)
        {
            if (pair.Value <= Time.time)
            {
                due.Add(pair.Key);
            }
        }

        foreach (var obj in due)
        {
            _despawnTimes.Remove(obj);
            Despawn(obj);
        }
    }

    private static bool CheckPrefab(GameObject prefab)
    {
        if (prefab == null)
        {
            Debug.LogError("SmartPool: there is no prefab to spawn");
            return false;
        }
        return true;
    }

    private GameObject TakeKept(GameObject prefab)
    {
        var kept = GetKeptList(prefab);
        while (kept.Count > 0)
        {
            var obj = kept[kept.Count - 1];
            kept.RemoveAt(kept.Count - 1);
            if (obj != null)
            {
                return obj;
            }
        }
        return null;
    }

    private List<GameObject> GetKeptList(GameObject prefab)
    {
        List<GameObject> kept;
        if (!_kept.TryGetValue(prefab, out kept))
        {
            kept = new List<GameObject>();
            _kept.Add(prefab, kept);
        }
        return kept;
    }

    private GameObject Register(GameObject obj, GameObject prefab)
    {
        if (_prefabOfSpawned.Count >= _purgeAt)
        {
            var gone = new List<GameObject>();
            foreach (var spawned in _prefabOfSpawned.Keys)
            {
                if (spawned == null)
                {
                    gone.Add(spawned);
                }
            }
            foreach (var spawned in gone)
            {
                _prefabOfSpawned.Remove(spawned);
            }
            _purgeAt = _prefabOfSpawned.Count * 2 + 256;
        }

        _prefabOfSpawned[obj] = prefab;
        return obj;
    }
}
