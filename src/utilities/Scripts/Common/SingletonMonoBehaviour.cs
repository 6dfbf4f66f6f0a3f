/*
 * Base class that keeps one persistent instance of T. On first access, if no instance exists, it
 * creates a GameObject named "~" plus the type name.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour
where T : Component
{
	
	private static T _instance;
	private static bool _isDestroyed = false;

	public static T Instance {
		get {

			// Once any instance of this type has been destroyed, no new one is created, so
			// Instance can return null.
			if(_instance == null && !_isDestroyed)
			{
				GameObject newObj = new GameObject("~" + typeof(T).Name);
				_instance = newObj.AddComponent<T>();
			}

			return _instance;
		}
	}
	
	public static bool HasInstance {
		get {
			return _instance != null;
		}
	}

	virtual public void Awake() {
		if(_instance != null && _instance != this)
		{
			// Only the duplicate component is removed, not its GameObject. OnAwake runs only for
			// the instance that is kept.
			Destroy(this);
			return;
		}
		_instance = this as T;
		DontDestroyOnLoad(gameObject);

		OnAwake();
	}
	
	virtual public void Init(){
	}

    protected void OnDestroy()
    {
        _isDestroyed = true;
        OnReleaseResource();
    }

    protected virtual void OnAwake() { }

    protected virtual void OnReleaseResource() { }
}
