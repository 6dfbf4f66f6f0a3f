/*
 * Counts hits down: each Extract decrements _chopCount and raises OnDamage, then also raises OnDie
 * if the count has reached zero or below. With the default of 4, the fourth call is the first to
 * fire OnDie, and later calls fire it again.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Core.Stats
{
    public class Extracter : MonoBehaviour, IExtractable
    {
        public UnityEvent OnDamage;
        public UnityEvent OnDie;
        
        [SerializeField]
        private int _chopCount = 4;
        
        public void Extract()
        {
            _chopCount--;
            OnDamage.Invoke();
            if (_chopCount <= 0)
            {
                OnDie.Invoke();
            }
        }
    }
}
