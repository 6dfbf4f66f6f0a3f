using System.Collections.Generic;
using UnityEngine;

namespace Core.Character.AI
{
    // The mind of a humanoid mob: whether it is set on the player. Every live humanoid mob is listed.
    public class HumanoidInput : MonoBehaviour
    {
        public static readonly List<HumanoidInput> HumanoidEnemyList = new List<HumanoidInput>();

        [SerializeField] private bool _isAgressive;

        public bool IsAgressive
        {
            get { return _isAgressive; }
        }

        public void SetAgression(bool isAgressive)
        {
            _isAgressive = isAgressive;
        }

        private void OnEnable()
        {
            HumanoidEnemyList.Add(this);
        }

        private void OnDisable()
        {
            HumanoidEnemyList.Remove(this);
        }
    }
}
