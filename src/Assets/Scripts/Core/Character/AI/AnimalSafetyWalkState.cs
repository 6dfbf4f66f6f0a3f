/*
 * The walk state of a non-attacking animal. On entry it picks a random reachable point within the
 * walk radius and steers the path follower there through a temporary target. If no point is found,
 * it switches to Wait at once. Each tick it flees when FindEnemy sees someone, and it waits once
 * the point is reached or the animal has been almost still too long.
 */
using UnityEngine;

namespace Core.Character.AI
{
    // An animal that does not attack walks to a near point, then waits again; it runs when the player comes near.
    [System.Serializable]
    public class AnimalSafetyWalk : FSM.FSMState<SafetyInput, SafetyInput.States>
    {
        public override SafetyInput.States StateID => SafetyInput.States.Walk;

        [SerializeField] private float _walkRadius = 15f;
        [SerializeField] private float _stoppingDistance = 1f;
        [SerializeField] private float _maxWaitingTime = 1f;
        [SerializeField] private float _maxCatchRadius = 10f;
        [SerializeField] private float _minCatchRadius = 3f;
        [SerializeField] private float _FOVAngle = 60f;

        private Vector3 _navPoint;
        private Transform _selfTrans;
        private Transform _destTrans;
        private float _waitingTime;

        public override void Enter()
        {
            _waitingTime = 0;
            _selfTrans = _entity.GetSelfTransform();
            if (!_entity.GetRandomNavPoint(_walkRadius, out _navPoint))
            {
                _entity.ChangeState(SafetyInput.States.Wait);
                return;
            }

            // A new GameObject is made because the destination setter follows a Transform, not a
            // point; Exit destroys it.
            _destTrans = new GameObject("DestTrans").transform;
            _destTrans.position = _navPoint;
            _entity.GetDestSetter().target = _destTrans;
        }

        public override void Execute()
        {
            // Checked before arrival, so a threat seen on the last step still leads to Flee.
            if (_entity.FindEnemy(_minCatchRadius, _maxCatchRadius, _FOVAngle))
            {
                _entity.ChangeState(SafetyInput.States.Flee);
                return;
            }

            // Counts time spent moving slower than 1 unit/s and resets on any faster frame; with
            // the defaults, being blocked for over 1 s ends the walk.
            if (_entity.GetAIPath().desiredVelocity.magnitude < 1f)
                _waitingTime += Time.deltaTime;
            else
                _waitingTime = 0f;

            // Squared distances avoid a square root: with a stopping distance of 1, arrival means
            // being closer than 1 unit.
            float sqrDist = Vector3.SqrMagnitude(_navPoint - _selfTrans.position);
            if (sqrDist < _stoppingDistance * _stoppingDistance || _waitingTime > _maxWaitingTime)
            {
                _entity.ChangeState(SafetyInput.States.Wait);
            }
        }

        public override void Exit()
        {
            // _destTrans is null when Enter found no point.
            if (_destTrans != null)
                Object.Destroy(_destTrans.gameObject);
        }
    }
}
