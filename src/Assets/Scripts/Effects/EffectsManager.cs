/*
 * A self-creating manager that spawns pooled effects by EffectType and returns each to its pool
 * after a per-type lifetime. Pools are created on first use from a prefab at the Resources path
 * "Effects/" plus the type name. A spawned effect is unparented while shown and reparented under
 * the manager when it is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Effects
{
    public class EffectsManager : MonoBehaviour
    {
        private static EffectsManager _instance;
        /// <summary>
        /// Seconds each effect stays out before going back to its pool; a type missing here throws
        /// in Generate after the effect has already been pulled and placed.
        /// </summary>
        private readonly IDictionary<EffectType, float> _effectsTimers = new Dictionary<EffectType, float>
        {
            { EffectType.AnimalHit, 1 },
            { EffectType.StoneHit, 1 },
            { EffectType.TreeHit, 1 }
        };

        public static EffectsManager Instance
        {
            get
            {
                // Built on first access under a new GameObject named "~EffectsManager", so no
                // scene setup is needed.
                if (_instance == null)
                {
                    _instance = new GameObject("~EffectsManager").AddComponent<EffectsManager>();
                }

                return _instance;
            }
        }

        private Dictionary<EffectType, EffectPool> _effectsPools = new Dictionary<EffectType, EffectPool>();

        public void Generate(EffectType type, Vector3 point, Vector3 rotation)
        {
            var pool = GetPool(type);

            var poolObj = pool.Pull();

            Configurate(poolObj.transform, point, rotation);

            // The return runs as a coroutine on this manager, so it stops if the manager's object
            // is deactivated or destroyed.
            StartCoroutine(ExecuteAfterTime(
                () =>
                {
                    pool.Put(poolObj);
                    poolObj.transform.parent = transform;
                },
                _effectsTimers[type]));
        }

        private static void Configurate(Transform transform, Vector3 point, Vector3 rotation)
        {
            transform.position = point;
            // rotation is used as the direction of the effect's up axis, not as Euler angles.
            transform.up = rotation;
            transform.parent = null;
        }

        private static IEnumerator ExecuteAfterTime(Action action, float time)
        {
            yield return new WaitForSeconds(time);
            action();
        }

        private EffectPool GetPool(EffectType type)
        {
            if (!_effectsPools.ContainsKey(type))
            {
                // The enum name forms the path: TreeHit loads "Effects/TreeHit".
                var res = Resources.Load("Effects/" + type) as GameObject;
                if (res == null)
                {
                    throw new Exception("try to load null Effects/" + type);
                }

                _effectsPools.Add(type, new EffectPool(res, transform));
            }

            return _effectsPools[type];
        }
    }
}
