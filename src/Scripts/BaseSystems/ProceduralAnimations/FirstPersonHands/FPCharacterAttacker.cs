using UnityEngine;
using UnityEngine.Events;

namespace Core.Character.FirstPersonHands
{
    // The first-person hands' attack: the input and the chosen attack/use animation go to the animator; the
    // animation's events then raise OnAttack and OnUse, which the tool in hand listens to.
    [RequireComponent(typeof(Animator))]
    public class FPCharacterAttacker : MonoBehaviour
    {
        private static readonly int AttackHash = Animator.StringToHash("Attack");
        private static readonly int AttackIDHash = Animator.StringToHash("AttackID");
        private static readonly int UseIDHash = Animator.StringToHash("UseID");

        public UnityEvent OnAttack = new UnityEvent();
        public UnityEvent OnUse = new UnityEvent();

        private Animator _anim;
        private int _attackID = -1;

        private void Awake()
        {
            _anim = GetComponent<Animator>();
        }

        public void SetAttackInputs(bool isAttack)
        {
            _anim.SetBool(AttackHash, isAttack && _attackID >= 0);
        }

        public void SetAttackID(int attackID)
        {
            _attackID = attackID;
            _anim.SetInteger(AttackIDHash, attackID);
        }

        public void SetUseID(int useID)
        {
            _anim.SetInteger(UseIDHash, useID);
        }

        // Animation event of the attack clip, at the moment of the blow.
        public void SendEvent()
        {
            _anim.SetBool(AttackHash, false);
            OnAttack.Invoke();
        }

        // Animation event of the use clip, at the moment the tool strikes.
        public void UseEvent()
        {
            OnUse.Invoke();
        }
    }
}
