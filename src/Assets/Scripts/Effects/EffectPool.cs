/*
 * A pool of reusable effect instances built from one prefab. The list holds only free objects:
 * Pull hands out the first free one or instantiates a new one, and Put returns it. Reserving
 * activates the object and returning deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Effects
{
    public class EffectPool
    {
        private GameObject _prefab;
        private List<EffectPoolObject> _list;

        public EffectPool(GameObject prefab, Transform root) // создает пулл с префабом
        {
            _prefab = prefab;
            _list = new List<EffectPoolObject>();
        }

        public EffectPoolObject Pull() // получить компонент
        {
            EffectPoolObject obj;
            // The pool starts empty, so the first Pull for a prefab always instantiates.
            if (_list.Count > 0)
            {
                obj = _list[0];
                RemoveFromPoolList(obj);
            }
            else
            {
                obj = Generate();
            }

            obj
                .Reserve();

            return obj;
        }

        private void AddToPoolList(EffectPoolObject obj)
        {
            _list.Add(obj);
        }

        private void RemoveFromPoolList(EffectPoolObject obj)
        {
            _list.Remove(obj);
        }

        public void Put(EffectPoolObject obj) // вернуть компонент в пулл
        {
            // Any EffectPoolObject passed in joins the free list and is deactivated.
            AddToPoolList(obj);

            obj
                .RemoveReserve();
        }

        private EffectPoolObject Generate() // создает новый компонент
        {
            var instantiatedGameObject = Object.Instantiate(_prefab);

            // Prefabs without an EffectPoolObject get one added, so any prefab can be pooled.
            var pool = instantiatedGameObject.GetComponent<EffectPoolObject>();
            if (pool == null)
            {
                pool = instantiatedGameObject.AddComponent<EffectPoolObject>();
            }

            return pool;
        }
    }
}
