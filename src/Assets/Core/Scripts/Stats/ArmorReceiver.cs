/*
 * Implements IArmorable with a rounded armor formula scaled by _damageReducer. Armor is held at 0
 * inside GetDamage, so the result is 0 for any value.
 */
using UnityEngine;

namespace Core.Stats
{
    public class ArmorReceiver : MonoBehaviour, IArmorable
    {
        [SerializeField]
        private float _damageReducer = 0.05f;

        public float GetDamage(float value)
        {
            var armor = 0f;
            var result = Mathf.Round(armor * (1 - (_damageReducer * armor) / (1 + _damageReducer * armor)));
            return result;
        }
    }
}
