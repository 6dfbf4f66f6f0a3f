/*
 * Caches the required GameStats component in Start and exposes OnDestroy and OnDamaged UnityEvents
 * for listeners assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Core.Stats
{
    [RequireComponent(typeof(GameStats))]
    public class DurabilityManager : MonoBehaviour
    {
        private GameStats _gameStats;
        public UnityEvent OnDestroy;
        public UnityEvent OnDamaged;

        void Start()
        {
            _gameStats = GetComponent<GameStats>();
        }

        public void ReduceDurability(float value)
        {
        }
    }
}
