/*
 * Each frame, gathers movement and aim from MovingInput and hands them to CharacterMover. It
 * shifts the CharacterController center with head pitch and forwards the attack button to
 * CharacterAttacker. A target given to SetLookAtTarget is kept for GetLookTarget and passed to
 * MovingInput, which then aims at it instead of following the mouse.
 */
using Core.Settings;
using CustomInput;
using UnityEngine;
using UnityEngine.AI;

namespace Core.Character.InputSpace
{
    [RequireComponent(typeof(CharacterMover))]
    [RequireComponent(typeof(CharacterAttacker))]
    public class PlayerInput : MonoBehaviour
    {
        [SerializeField] private MovingInput _firstPersonMoving;
        [SerializeField] private AttackInput _attack;

        /// <summary>
        /// Static, so shared by every instance; when set, movement is zeroed but aiming and
        /// attacking still run.
        /// </summary>
        public static bool IsLockMove = false;

        private CharacterMover _charMover;
        private CharacterAttacker _charAttacker;


        private CharacterController _charContr;

        private Transform _headTrans;
        private Transform _target;


        void Start()
        {
            _charContr = GetComponent<CharacterController>();
            _charMover = GetComponent<CharacterMover>();
            _charAttacker = GetComponent<CharacterAttacker>();
            _headTrans = transform;
            _firstPersonMoving.Init(_headTrans);
        }

        void Update()
        {
            Vector2 moveInput = Vector2.zero;
            Vector3 targetPos = Vector3.zero;
            _firstPersonMoving.SetInputs(out moveInput, out targetPos, Time.deltaTime);

            if (IsLockMove)
                moveInput = Vector2.zero;

            _charMover.SetMoveInputs(moveInput, targetPos, true);

            // _headTrans is this object's own transform, so this is the body's pitch, shifted to
            // -180..180.
            float headRot = _headTrans.eulerAngles.x;

            if (headRot > 180)
            {
                headRot -= 360;
            }

            var center = _charContr.center;
            // t = (headRot + 80) / 160, so -80 gives -0.3, 0 gives 0 and 80 gives 0.3; Lerp clamps
            // t outside that range.
            center.z = Mathf.Lerp(-0.3f, 0.3f, (headRot + 80) / 160);
            _charContr.center = center;

            bool isAttack = false;
            _attack.SetInputs(out isAttack);
            _charAttacker.SetAttackInputs(isAttack);
        }

        public CharacterMover GetCharacterMover()
        {
            return _charMover;
        }

        public MovingInput GetFirstPersonMovingInput()
        {
            return _firstPersonMoving;
        }

        public Transform GetLookTarget()
        {
            return _target;
        }

        public void SetLookAtTarget(Transform target)
        {
            _target = target;
            _firstPersonMoving.SetLookAtTarget(target);
        }
    }
}
