/*
 * Caches the GameStats component in Start; RequireComponent guarantees that component exists on
 * the same object.
 */
using UnityEngine;

namespace Core.Stats
{
    [RequireComponent(typeof(GameStats))]
    public class ArmorSender : MonoBehaviour
    {
        private GameStats _gameStats;

        void Start()
        {
            _gameStats = GetComponent<GameStats>();
        }
    }
}
