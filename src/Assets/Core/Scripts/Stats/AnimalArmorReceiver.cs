/*
 * Implements IArmorable on an object that requires GameStats; GetDamage returns -1 for any input
 * value.
 */
using UnityEngine;

namespace Core.Stats
{
    [RequireComponent(typeof(GameStats))]
    public class AnimalArmorReceiver : MonoBehaviour, IArmorable
    {
        private GameStats _gameStats;

        public float GetDamage(float value)
        {
            return -1;
        }
    }
}
