// Stand-in for the Unity engine: UnityEngine.NavMeshAgent (UnityEngine.AI.NavMeshAgent in later versions; one
// class serves both, as callers import both namespaces). There is no baked mesh: the agent walks straight to
// its destination at its speed, once a frame.
namespace UnityEngine
{
    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;
        private bool _hasPath;

        public float speed { get; set; } = 3.5f;

        public float angularSpeed { get; set; } = 120f;

        public float acceleration { get; set; } = 8f;

        public float stoppingDistance { get; set; }

        public bool autoBraking { get; set; } = true;

        public float baseOffset { get; set; }

        public float radius { get; set; } = 0.5f;

        public float height { get; set; } = 2f;

        public int avoidancePriority { get; set; } = 50;

        public bool isOnNavMesh
        {
            get { return this.isActiveAndEnabled; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!this.isActiveAndEnabled)
            {
                return false;
            }
            _destination = target;
            _hasPath = true;
            if (gameObject.GetComponent<NavMeshAgentMover>() == null)
            {
                gameObject.AddComponent<NavMeshAgentMover>();
            }
            return true;
        }

        public void Stop()
        {
            _hasPath = false;
        }

        internal void Step(float deltaTime)
        {
            if (!_hasPath || !this.isActiveAndEnabled)
            {
                return;
            }
            Vector3 offset = _destination - transform.position;
            float distance = offset.magnitude;
            if (distance <= stoppingDistance || distance < 1e-4f)
            {
                _hasPath = false;
                return;
            }
            // Speed applies at once and the agent moves in a straight line, ignoring acceleration,
            // angularSpeed, autoBraking and radius, which Unity's agent uses to speed up, turn,
            // slow down and avoid others.
            float step = speed * deltaTime;
            float remaining = distance - stoppingDistance;
            transform.position = transform.position + offset / distance * (step < remaining ? step : remaining);
        }
    }
}
