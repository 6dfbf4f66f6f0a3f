/*
 * Keeps a mob's health as a plain float. Each ProceedDamage subtracts the amount, then raises
 * OnDie if health is zero or below, and OnDamage otherwise.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Core.Stats
{
    public class MobStats : MonoBehaviour, IStatsable
    {
        [SerializeField]
        private float _health;
        public UnityEvent OnDie;
        public UnityEvent OnDamage;
        
        public void ProceedDamage(float value, GameObject sender)
        {
            _health -= value;
            
            // Example: with health 10, a hit of 4 leaves 6 and fires OnDamage; a following hit of
            // 6 leaves 0 and fires OnDie.
            if (_health <= 0)
            {
                OnDie.Invoke();
            }
            else
            {
                OnDamage.Invoke();
            }
        }
    }
}
