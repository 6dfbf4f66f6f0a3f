/*
 * Spawns a pooled log entry under root, or under this object when root is unset, and resets its
 * scale to one after reparenting.
 */
using UnityEngine;

public class ItemsLogManager : MonoBehaviour {
	public static ItemsLogManager instance;
	public GameObject prefab;
	public Transform root;
    public void AddLog(int id, int count)
    {
        var slot = SmartPool.Instance.Spawn(prefab);
        slot.transform.SetParent(root ? root : transform);
        slot.transform.localScale = Vector3.one;
        slot.GetComponent<LoggingSlot>().InitializeSlot(id, count);
    }


    void Awake()
    {
        instance = this;
    }
}
