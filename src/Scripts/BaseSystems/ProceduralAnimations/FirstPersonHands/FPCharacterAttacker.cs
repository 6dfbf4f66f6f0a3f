using Core.Interactions;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Character.FirstPersonHands
{
    // The first-person hands' attack: the input and the chosen attack/use animation go to the animator; the
    // animation's events then raise OnAttack and OnUse, which the tool in hand listens to. A press at a selected
    // interaction runs it. No clip raises the events here: while the attack is held, a blow lands once an attack
    // cycle, at a selected interaction as the use clip's, or else as the attack clip's.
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
        private float _nextBlowTime;
        private bool _isAttackHeld;

        private void Awake()
        {
            _anim = GetComponent<Animator>();
        }

        public void SetAttackInputs(bool isAttack)
        {
            if (isAttack && !_isAttackHeld && AbstractInteraction.CurrentSelected != null)
            {
                AbstractInteraction.CurrentSelected.Run(gameObject);
            }
            _isAttackHeld = isAttack;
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

        private void Update()
        {
            if (!_anim.GetBool(AttackHash) || Time.time < _nextBlowTime)
            {
                return;
            }

            _nextBlowTime = Time.time + 1f / System.Math.Max(_anim.GetFloat(AnimatorHashes.AttackSpeed), 0.1f);
            if (AbstractInteraction.CurrentSelected != null)
            {
                UseEvent();
            }
            else
            {
                SendEvent();
            }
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
