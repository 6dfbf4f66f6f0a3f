using System.Collections.Generic;
using UnityEngine;

namespace Core.Character.AI
{
    // The mind of an animal that attacks: whether it is set on the player. Every live one is listed.
    public class UnSafetyInput : MonoBehaviour
    {
        public static readonly List<UnSafetyInput> UnSafetyEnemyList = new List<UnSafetyInput>();

        [SerializeField] private bool _isAgressive;

        public bool IsAgressive
        {
            get { return _isAgressive; }
        }

        private void OnEnable()
        {
            UnSafetyEnemyList.Add(this);
        }

        private void OnDisable()
        {
            UnSafetyEnemyList.Remove(this);
        }
    }
}
