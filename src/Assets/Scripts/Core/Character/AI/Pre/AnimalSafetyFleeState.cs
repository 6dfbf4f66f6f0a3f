/*
 * Flee state of the animal state machine. On entry it picks a random point within _runRadius and
 * makes a temporary GameObject the pathfinder's target. Each frame it drives the forward animation
 * value from the path's desired velocity. It returns to Wait once near the point or stalled too
 * long, and Exit destroys the temporary target.
 */
using UnityEngine;
using Pathfinding;

namespace Core.Character.AI
{
    [System.Serializable]
    public class AnimalSafetyFlee : FSM.FSMState<SafetyInput, SafetyInput.States>
    {
        public override SafetyInput.States StateID => SafetyInput.States.Flee;

        [SerializeField] private float _runRadius = 50f;
        [SerializeField] private float _stoppingDistance = 1f;
        [SerializeField] private float _maxWaitingTime = 1f;

        private Vector3 _navPoint;
        private Transform _selfTrans;
        private Animator _anim;
        private Transform _destTrans;
        private float _waitingTime;

        public override void Enter()
        {
            _waitingTime = 0;
            _selfTrans = _entity.GetSelfTransform();
            _anim = _entity.GetAnimator();
            // If no point is found the state hands over to Wait at once, before any target object
            // is created.
            if (!_entity.GetRandomNavPoint(_runRadius, out _navPoint))
            {
                _entity.ChangeState(SafetyInput.States.Wait);
                return;
            }

            _destTrans = new GameObject("DestTrans").transform;
            _destTrans.position = _navPoint;
            _entity.GetDestSetter().target = _destTrans;
            _entity.SetFleed(true);
        }

        public override void Execute()
        {
            // Time accumulates only while desired speed stays below 1 and resets on any faster
            // frame. With _maxWaitingTime 1, the flee ends after more than one continuous second
            // of near-standstill.
            if (_entity.GetAIPath().desiredVelocity.magnitude < 1f)
                _waitingTime += Time.deltaTime;
            else
                _waitingTime = 0f;

            Vector2 smoothDeltaPosition = Vector2.zero;
            Vector3 velocity = _selfTrans.InverseTransformDirection(_entity.GetAIPath().desiredVelocity);
            smoothDeltaPosition.x = velocity.x;
            smoothDeltaPosition.y = velocity.z;
            _anim.SetFloat(AnimatorHashes.Vert, Mathf.Clamp(smoothDeltaPosition.y, -1f, 1f));

            float sqrDist = Vector3.SqrMagnitude(_navPoint - _selfTrans.position);
            if (sqrDist < _stoppingDistance * _stoppingDistance || _waitingTime > _maxWaitingTime)
            {
                _entity.ChangeState(SafetyInput.States.Wait);
                return;
            }
        }

        public override void Exit()
        {
            if (_destTrans != null)
                Object.Destroy(_destTrans.gameObject);
        }
    }
}
