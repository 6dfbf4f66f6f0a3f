/*
 * Drives a character's animation, look target and body turn by passing stored inputs to
 * CharacterMoving on each IK pass. Players are also moved in Update by a CharacterController, at a
 * speed set by an equipment stat, plus gravity during IK. For NPCs that are not aggressive, the
 * look target is replaced by a point ahead along their measured velocity. Inputs arrive through
 * SetMoveInputs and SetStateInput and are kept until the next call.
 */
using UnityEngine;

namespace Core.Character
{
    [RequireComponent(typeof(CharacterStats))]
    [RequireComponent(typeof(Animator))]
    public class CharacterMover : MonoBehaviour
    {
        [SerializeField] private Moving _animatorParams;

        #region PRIVATE_VARS

        private CharacterStats _characterStats;
        private Transform _selfTrans;
        private Animator _anim;
        private CharacterController _charContr;
        private CharacterMoving _moving;
        private Core.Character.AI.HumanoidInput _humanoidInput;

        private bool _isSimpleRot;
        private Vector2 _moveInput;
        private float _state;
        private Vector3 _targetPos;
        private Vector3 _oldPos = Vector3.zero;

        #endregion

        public bool IsPlayer;

        #region UNITY_EVENTS

        private void Awake()
        {
            _characterStats = GetComponent<CharacterStats>();
            _selfTrans = transform;
            _anim = GetComponent<Animator>();
            _charContr = GetComponent<CharacterController>();
            _humanoidInput = GetComponent<Core.Character.AI.HumanoidInput>();

            _moving = new CharacterMoving(_anim, _characterStats.MoveStats, _animatorParams);
            // Worked out once in Awake; the movement and gravity branches depend on it.
            IsPlayer = IsPlayerChecker.IsPlayerComponent(this);
        }

        private void Start()
        {
            // Default look target 25 units ahead, used until the first SetMoveInputs call.
            _targetPos = _selfTrans.position + _selfTrans.forward * 25f;
        }

        public void SetMoveInputs(Vector2 moveInput, Vector3 targetPos, bool isSimpleRot)
        {
            _moveInput.x = moveInput.x;
            _moveInput.y = moveInput.y;
            // For a non-aggressive NPC moving faster than 0.5 units/s on the flat, it looks one
            // second ahead along its path, 1.5 units up; for example, 2 units/s along X gives
            // position + (2, 1.5, 0).
            if (!IsPlayer && _humanoidInput != null && !_humanoidInput.IsAgressive)
            {
                Vector3 moveDelta = GetMoveDelta();
                if (Mathf.Abs(moveDelta.magnitude) > 0.5f)
                    targetPos = transform.position + moveDelta + Vector3.up * 1.5f;
            }


            _targetPos = targetPos;
            _isSimpleRot = isSimpleRot;
        }

        public void SetStateInput(float state)
        {
            _state = state;
        }

        private Vector3 GetMoveDelta()
        {
            // Zero marks the first sample, so the first call returns zero speed.
            if (_oldPos == Vector3.zero)
                _oldPos = transform.position;

            Vector3 moveDelta = (transform.position - _oldPos) / Time.deltaTime;
            _oldPos = transform.position;
            moveDelta.y = 0;
            return moveDelta;
        }

        private void OnAnimatorIK()
        {
            // Players get gravity during the IK pass, but only while the controller exists and is
            // enabled.
            if (IsPlayer && _charContr != null && _charContr.enabled)
                _charContr.Move(Physics.gravity * Time.deltaTime);

            _moving.Move(_selfTrans, _targetPos, _moveInput, _state, _isSimpleRot, Time.deltaTime);
        }

        private void Update()
        {
            if (!IsPlayer) return;
            if (!_anim.enabled) return;
            if (_charContr != null && !_charContr.enabled) return;

            var equipModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<SharedLogic.ConcreteSharedLogic.src.Modules.EquipmentModule>();
            // The equipment stat alone sets the player's speed; for example, a stat of 100 gives 5
            // units/s at full forward input, or 2.8 when the Sneak float is negative.
            float playerSpeedCoeff = equipModule.GetPlayerSpeedStat() / 20;

            // Despite its name, this is the world-space move direction taken from the stored
            // input.
            Vector3 oldPos = _selfTrans.TransformDirection(new Vector3(_moveInput.x, 0, _moveInput.y));
            Vector3 moveDelta = oldPos * playerSpeedCoeff * (_anim.GetFloat(AnimatorHashes.Sneak) < 0 ? 0.56f : 1f) *
                                Time.deltaTime;

            if (_charContr != null)
                _charContr.Move(moveDelta);
        }

        public Vector3 GetTargetPos()
        {
            return _targetPos;
        }

        public Vector2 GetMoveInput()
        {
            return _moveInput;
        }

        #endregion
    }
}
