/*
 * Wraps one Animator and writes attack, use and impact parameters plus per-hand IK goals onto it.
 * The caller owns the Animator and decides when each call happens, and every call overwrites the
 * values set before.
 */
using UnityEngine;

namespace Core.Character
{
    // Drives a third-person character's attack and use animations and the hands' inverse kinematics.
    public class CharacterAttack
    {
        /// <summary>
        /// Hashed once per type; these five names must exist as parameters in the controller of the
        /// Animator passed in.
        /// </summary>
        private static readonly int IsAttackHash = Animator.StringToHash("isAttack");
        private static readonly int AttackIDHash = Animator.StringToHash("AttackID");
        private static readonly int IsUseHash = Animator.StringToHash("isUse");
        private static readonly int UseIDHash = Animator.StringToHash("UseID");
        private static readonly int ImpactHash = Animator.StringToHash("Impact");

        private readonly Animator _anim;

        public CharacterAttack(Animator anim)
        {
            _anim = anim;
        }

        public void Attacking(bool isAttack, int attackID)
        {
            _anim.SetInteger(AttackIDHash, attackID);
            _anim.SetBool(IsAttackHash, isAttack);
        }

        public void Using(bool isUse, int useID)
        {
            _anim.SetInteger(UseIDHash, useID);
            _anim.SetBool(IsUseHash, isUse);
        }

        public void Impacting()
        {
            _anim.SetTrigger(ImpactHash);
        }

        /// <summary>
        /// Takes effect only when called during OnAnimatorIK. A weight of 0 keeps the animated pose
        /// and 1 moves the hand fully to handPos, turned by the Euler degrees in handRot; the same
        /// weight bends the elbow toward handHipPos.
        /// </summary>
        public void SetHand(Vector3 handPos, Vector3 handRot, Vector3 handHipPos, float weight, bool isRightHand)
        {
            var goal = isRightHand ? AvatarIKGoal.RightHand : AvatarIKGoal.LeftHand;
            var hint = isRightHand ? AvatarIKHint.RightElbow : AvatarIKHint.LeftElbow;

            _anim.SetIKPositionWeight(goal, weight);
            _anim.SetIKRotationWeight(goal, weight);
            _anim.SetIKPosition(goal, handPos);
            _anim.SetIKRotation(goal, Quaternion.Euler(handRot));
            _anim.SetIKHintPositionWeight(hint, weight);
            _anim.SetIKHintPosition(hint, handHipPos);
        }
    }
}
