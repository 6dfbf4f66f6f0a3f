/*
 * Hides an island's own map pointer while the death pointer aims at that island.
 */
using UnityEngine;

namespace Core.GlobalMap
{
    [RequireComponent(typeof(AreaIsland))]
    public class IslandPointerModifier : MonoBehaviour
    {
        private AreaIsland _areaIsland;
        private GlobalMapPointerReciever _globalMapPointerReciever;
        private bool _deathPointer;

        private void Awake()
        {
            _areaIsland = GetComponent<AreaIsland>();
            _globalMapPointerReciever = GetComponentInChildren<GlobalMapPointerReciever>(true);
        }

        private void LateUpdate()
        {
            // Acts only when a death pointer appears or disappears. The receiver is turned off
            // only if the pointer exists and targets this island, and turning it off destroys its
            // pointer.
            var _deathPointerOnMap = DeathIndicator.Pointer != null;
            if (_deathPointer != _deathPointerOnMap)
            {
                _globalMapPointerReciever.enabled = 
                    (!_deathPointerOnMap
                  || DeathIndicator.Pointer.GetTarget() != _areaIsland.transform);

                _deathPointer = _deathPointerOnMap;
            }
        }
    }
}
