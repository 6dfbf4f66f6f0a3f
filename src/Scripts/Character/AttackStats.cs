/*
 * Serializable attack settings: reach, width, speed, hit layer mask and damage, with inspector
 * defaults.
 */
using UnityEngine;

namespace Core.Character
{
    [System.Serializable]
    public class AttackStats
    {
        public float AttackLength = 1.5f;
        public float AttackWidth = 5f;
        public float AttackSpeed = 1f;
        public LayerMask AttackLayer = -1;
        public float Damage = 10f;
    }
}
