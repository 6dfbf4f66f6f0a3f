/*
 * Idle state: movement is switched off on entry and back on in Exit. Each frame the forward
 * animation value eases toward zero. The state switches to Flee when the fled flag is set or an
 * enemy is found, or to Walk after _waitingTime seconds.
 */
using UnityEngine;

namespace Core.Character.AI
{
    [System.Serializable]
    public class AnimalSafetyWait : FSM.FSMState<SafetyInput, SafetyInput.States>
    {
        public override SafetyInput.States StateID => SafetyInput.States.Wait;

        [SerializeField] private float _maxCatchRadius = 10f;
        [SerializeField] private float _minCatchRadius = 3f;
        [SerializeField] private float _FOVAngle = 60f;
        [SerializeField] private float _stopSpeed = 7f;
        [SerializeField] private float _waitingTime = 20f;

        private float _timer;
        private Animator _anim;

        public override void Enter()
        {
            _timer = Time.time;
            _anim = _entity.GetAnimator();

            _entity.GetAIPath().canMove = false;
            _entity.SetFleed(false);
        }

        public override void Execute()
        {
            // Damp time is 1 / _stopSpeed, about 0.14 seconds at the default 7.
            _anim.SetFloat(AnimatorHashes.Vert, 0f, 1f / _stopSpeed, Time.deltaTime);

            if (_entity.GetFleed() || _entity.FindEnemy(_minCatchRadius, _maxCatchRadius, _FOVAngle))
            {
                _entity.ChangeState(SafetyInput.States.Flee);
                return;
            }

            // Elapsed time is measured from the Time.time stored in Enter.
            if (_waitingTime < Time.time - _timer)
            {
                _entity.ChangeState(SafetyInput.States.Walk);
                return;
            }
        }

        public override void Exit()
        {
            _entity.GetAIPath().canMove = true;
        }
    }
}
