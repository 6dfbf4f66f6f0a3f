/*
 * Replaces the object with a spawned destruction prefab at the same position and rotation,
 * removing its Stability first if one was found, and destroys the spawned copy after
 * _destroyObjLifeTime seconds.
 */
using System.Collections;
using UnityEngine;

namespace Core.Building
{
    [RequireComponent(typeof(Stability))]
    public class Destroying : MonoBehaviour
    {
        [SerializeField] private GameObject _destroyPref;
        [SerializeField] private float _destroyObjLifeTime = 5;

        private Stability _stability;
        private IEnumerator _destroyAfterFrame;

        private void Start()
        {
            _stability = GetComponent<Stability>();
        }

        [ContextMenu("Destroy")]
        public void Destroy()
        {
            // A stored coroutine blocks repeat calls, so the prefab is spawned only once.
            if (_destroyAfterFrame != null)
            {
                return;
            }

            _destroyAfterFrame = DestroyAfterFrame();
            StartCoroutine(_destroyAfterFrame);
        }

        public IEnumerator DestroyAfterFrame()
        {
            // Code before the first yield runs inside StartCoroutine, so all of this happens
            // during the Destroy call itself.
            if (_stability != null)
            {
                _stability.Remove();
            }

            GameObject destroyObj = Instantiate(_destroyPref);
            destroyObj.transform.position = transform.position;
            destroyObj.transform.rotation = transform.rotation;
            Destroy(gameObject);
            Destroy(destroyObj, _destroyObjLifeTime);
            yield return null;
        }
    }
}
