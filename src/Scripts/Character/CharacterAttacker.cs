/*
 * Passes attack, use and pick-up state to a CharacterAttack helper and drives both hands' IK.
 * Awake creates four marker transforms under the chest bone. SetHandPos places them in chest
 * space, Update stores their world pose, and OnAnimatorIK eases the hand weights and hands
 * everything to CharacterAttack. The private SendEvent, UseEvent and PickUp methods clear their
 * flag or animator bool and raise the matching UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Core.Character
{
    [RequireComponent(typeof(Animator))]
    public class CharacterAttacker : MonoBehaviour
    {
        /// <summary>
        /// Lerp factor multiplier for the IK weights; at 60 fps, 3/60 = 0.05 of the remaining gap
        /// is closed per IK pass.
        /// </summary>
        private const float _changeWeightSpeed = 3f;

        public UnityEvent OnAttack;
        public UnityEvent OnUse;
        public UnityEvent OnPickUp;

        private Animator _anim;
        private MoveStyleManager _moveStyleManager;
        private CharacterAttack _attack;

        private bool _isAttack;
        private int _attackID;
        private bool _isUse;
        private int _useID;

        /// <summary>
        /// Created in Awake as children of the chest bone, so a local offset set once moves along
        /// with the animated chest.
        /// </summary>
        private Transform _rightHandDotTrans;
        private Transform _leftHandDotTrans;
        private Transform _rightHandHipDotTrans;
        private Transform _leftHandHipDotTrans;
        /// <summary>
        /// Current weights, eased toward the target values set by SetHandPos.
        /// </summary>
        private float _rightHandWeight;
        private float _leftHandWeight;
        private float _targetRightHandWeight;
        private float _targetLeftHandWeight;
        /// <summary>
        /// World-space copies taken in Update and used by the next IK pass.
        /// </summary>
        private Vector3 _rightHandPos;
        private Vector3 _leftHandPos;
        private Vector3 _rightHandRot;
        private Vector3 _leftHandRot;
        private Vector3 _rightHandHipPos;
        private Vector3 _leftHandHipPos;



        private void Awake()
        {
            _anim = GetComponent<Animator>();
            _moveStyleManager = GetComponent<MoveStyleManager>();
            // The chest bone is looked up once here for parenting; SetGoalPos and SetHipPos look
            // it up again on each call.
            Transform chestTrans = _anim.GetBoneTransform(HumanBodyBones.Chest);
            _attack = new CharacterAttack(_anim);

            _rightHandDotTrans = new GameObject("RightHandDot").transform;
            _rightHandDotTrans.SetParent(chestTrans);
            _leftHandDotTrans = new GameObject("LeftHandDot").transform;
            _leftHandDotTrans.SetParent(chestTrans);
            _rightHandHipDotTrans = new GameObject("RightHandHipDot").transform;
            _rightHandHipDotTrans.SetParent(chestTrans);
            _leftHandHipDotTrans = new GameObject("LeftHandHipDot").transform;
            _leftHandHipDotTrans.SetParent(chestTrans);
        }

        public Transform GetRHDot()
        {
            return _rightHandDotTrans;
        }

        public Transform GetLHDot()
        {
            return _leftHandDotTrans;
        }

        public void SetAttackInputs(bool isAttack)
        {
            _isAttack = isAttack;
        }

        public void SetAttackID(int attackID)
        {
            _attackID = attackID;
        }

        /// <summary>
        /// The overload with no parameters only sets the use flag to true.
        /// </summary>
        public void SetUseInputs()
        {
            SetUseInputs(true);
        }

        public void SetUseInputs(bool isUse)
        {
            _isUse = isUse;
        }


        public void SetUseID(int useID)
        {
            _useID = useID;
        }

        /// <summary>
        /// The weight is a target only; the IK weight actually used eases toward it in
        /// OnAnimatorIK.
        /// </summary>
        public void SetHandPos(Vector3 handPos, Vector3 handRot, Vector3 handHipPos, float weight, bool isRightHand)
        {
            if (isRightHand)
            {
                _targetRightHandWeight = weight;

                SetGoalPos(_rightHandDotTrans, handPos, handRot);
                SetHipPos(_rightHandHipDotTrans, handHipPos);
            }
            else
            {
                _targetLeftHandWeight = weight;

                SetGoalPos(_leftHandDotTrans, handPos, handRot);
                SetHipPos(_leftHandHipDotTrans, handHipPos);
            }
        }

        private void SetGoalPos(Transform handDotTrans, Vector3 handPos, Vector3 handRot)
        {
            if (handDotTrans == null) return;

            Transform chestTrans = _anim.GetBoneTransform(HumanBodyBones.Chest);
            // Dividing by the chest's world scale on X turns the offset into chest-local units;
            // for example, (0, 0.3, 0) at scale 0.01 becomes (0, 30, 0).
            handDotTrans.localPosition = handPos / chestTrans.lossyScale.x;
            handDotTrans.localEulerAngles = handRot;
        }

        private void SetHipPos(Transform handHipDotTrans, Vector3 hipPos)
        {
            if (handHipDotTrans == null) return;

            Transform chestTrans = _anim.GetBoneTransform(HumanBodyBones.Chest);
            handHipDotTrans.localPosition = hipPos / chestTrans.lossyScale.x;
        }

        private void Update()
        {
            // While the animator is disabled, the cached poses keep their last values.
            if (!_anim.enabled) return;
            _rightHandPos = _rightHandDotTrans.position;
            _rightHandRot = _rightHandDotTrans.eulerAngles;
            _leftHandPos = _leftHandDotTrans.position;
            _leftHandRot = _leftHandDotTrans.eulerAngles;
            _rightHandHipPos = _rightHandHipDotTrans.position;
            _leftHandHipPos = _leftHandHipDotTrans.position;
        }

        private void OnAnimatorIK()
        {
            var deltaTime = Time.deltaTime * _changeWeightSpeed;
            _rightHandWeight = Mathf.Lerp(_rightHandWeight, _targetRightHandWeight, deltaTime);
            _leftHandWeight = Mathf.Lerp(_leftHandWeight, _targetLeftHandWeight, deltaTime);

            // Use is sent before attack on each IK pass, then both hands receive their eased
            // weights.
            _attack.Using(_isUse, _useID);
            _attack.Attacking(_isAttack, _attackID);
            _attack.SetHand(_rightHandPos, _rightHandRot, _rightHandHipPos, _rightHandWeight, true);
            _attack.SetHand(_leftHandPos, _leftHandRot, _leftHandHipPos, _leftHandWeight, false);
        }

        /// <summary>
        /// Clearing the attack flag first stops the attack from repeating on the next IK pass; it
        /// then raises OnAttack and sets the move style back to run.
        /// </summary>
        private void SendEvent()
        {
            SetAttackInputs(false);
            OnAttack.Invoke();
            _moveStyleManager.SetStyleToRun();
        }

        private void UseEvent()
        {
            SetUseInputs(false);
            OnUse.Invoke();
        }

        public void GetImpact()
        {
            _attack.Impacting();
        }

        /// <summary>
        /// The PickUp bool stays true until PickUp clears it and raises OnPickUp.
        /// </summary>
        public void PickUpInteraction()
        {
            _anim.SetBool(AnimatorHashes.PickUp, true);
        }

        private void PickUp()
        {
            _anim.SetBool(AnimatorHashes.PickUp, false);
            OnPickUp.Invoke();
        }
    }
}
