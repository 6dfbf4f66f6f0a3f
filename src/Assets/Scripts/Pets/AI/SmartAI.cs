using UnityEngine;

namespace AI
{
    /// <summary>
    /// The older game's creature mind: while active, a pet keeps near its leader (the player); without a
    /// leader it stays at its spawn spot.
    /// </summary>
    public class SmartAI : MonoBehaviour
    {
        public Transform leader;
        public Transform spawnSpot;
        public bool isCanAttack;

        [SerializeField] private float followDistance = 3f;
        [SerializeField] private float speed = 4f;

        private bool _isActive = true;

        public void SetActiveCreep(bool state)
        {
            _isActive = state;
        }

        private void Update()
        {
            var target = leader != null ? leader : spawnSpot;
            if (!_isActive || target == null)
            {
                return;
            }
            var toTarget = target.position - transform.position;
            var distance = toTarget.magnitude;
            if (distance > followDistance)
            {
                transform.position += toTarget / distance * System.Math.Min(speed * Time.deltaTime, distance - followDistance);
            }
        }
    }
}
