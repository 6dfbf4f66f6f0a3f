// Stand-in for the A* Pathfinding Project plug-in: Pathfinding.AIPath, the movement script that follows paths. Paths are straight lines: it moves towards its destination on the ground's plane at its speed and stops at its end distance.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 5f;
        public float endReachedDistance = 0.2f;

        private Vector3 _velocity;
        private Vector3 _desiredVelocity;

        private Vector3 _destination;
        private bool _hasDestination;

        // Where to go; none until a destination setter or a caller gives one.
        public Vector3 destination
        {
            set
            {
                _destination = value;
                _hasDestination = true;
            }
        }

        public Vector3 velocity
        {
            get { return _velocity; }
        }

        public Vector3 desiredVelocity
        {
            get { return _desiredVelocity; }
        }

        private void Update()
        {
            Vector3 toDestination = _destination - transform.position;
            toDestination.y = 0f;
            bool reachedEndOfPath = toDestination.magnitude <= endReachedDistance;
            _desiredVelocity = _hasDestination && !reachedEndOfPath ? toDestination.normalized * maxSpeed : Vector3.zero;
            _velocity = canMove ? _desiredVelocity : Vector3.zero;
            if (_velocity == Vector3.zero || Time.deltaTime <= 0f)
            {
                return;
            }
            float step = System.Math.Min(maxSpeed * Time.deltaTime, toDestination.magnitude - endReachedDistance);
            transform.position += toDestination.normalized * step;
            transform.rotation = Quaternion.LookRotation(toDestination.normalized);
        }
    }
}
