/*
 * Final animal state: on entry it disables the collider, fires the death animator trigger and
 * clears the fled flag. With Execute and Exit empty, nothing else happens afterwards.
 */
using UnityEngine;

namespace Core.Character.AI
{
    [System.Serializable]
    public class AnimalSafetyDead : FSM.FSMState<SafetyInput, SafetyInput.States>
    {
        public override SafetyInput.States StateID => SafetyInput.States.Dead;

        [SerializeField] private Collider _collider;
        [SerializeField] private string _deadTriggerName = "IsDeath";
        private Animator _anim;

        public override void Enter()
        {
            _collider.enabled = false;
            _anim = _entity.GetAnimator();
            _anim.SetTrigger(_deadTriggerName);
            _entity.SetFleed(false);
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
}
