/*
 * Runs a first-person character each frame: it hangs the first scene camera under a pivot, turns
 * the body on Y and the pivot on X from mouse axes, and moves the body with a CharacterController.
 * Start must run before Update because it caches the camera, the components and the equipment
 * module. Each Update updates the camera and pivot first, then the movement, then the animator
 * speed. Only the Player control type goes on to read attack input and push the attack speed stat.
 * When a look-at target is set, it replaces the mouse angles until it is cleared.
 */
using UnityEngine;
using Core.Character.InputSpace;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace Core.Character.FirstPersonHands
{
    public class FirstPersonControl : MonoBehaviour
    {
        public enum ControlType
        {
            Player,
            AutoHarvester
        }
        public enum MoveStyle
        {
            Walk,
            Run,
            Crouch
        }

        /// <summary>
        /// Static, so one flag covers every instance; while true, CharacterMoving returns at once,
        /// which also skips gravity, but camera look still runs.
        /// </summary>
        public static bool IsLockMove = false;

        #region INSPECTOR_VARS

        /// <summary>
        /// The pitch pivot: its local position eases toward the start position plus an offset, and
        /// its rotation holds the clamped pitch.
        /// </summary>
        [SerializeField] private Transform _cameraParent;

        [SerializeField] private AttackInput _attack;

        /// <summary>
        /// These four names are keys into CustomInput.CustomAxis.AllAxis.
        /// </summary>
        [SerializeField] private string _moveVertInput = "Vertical";
        [SerializeField] private string _moveHorInput = "Horizontal";
        [SerializeField] private string _mouseVertInput = "Mouse Y";
        [SerializeField] private string _mouseHorInput = "Mouse X";

        /// <summary>
        /// Pitch limits in degrees, applied after the pivot angle is mapped into the -180..180
        /// range.
        /// </summary>
        [SerializeField] private float _minLimit = -10f;
        [SerializeField] private float _maxLimit = 80f;
        [SerializeField] private float _speed = 10f;
        /// <summary>
        /// Multiplied by Time.deltaTime to give the LerpAngle factor; at 20 and 60 fps that is
        /// about 0.33 of the remaining angle per frame.
        /// </summary>
        [SerializeField] private float _lookSens = 20f;

        [SerializeField] private Vector3 _crouchOffset = new Vector3(0, -2, 0);
        /// <summary>
        /// Used in place of the crouch offset whenever the control type is AutoHarvester, whatever
        /// the move style.
        /// </summary>
        [SerializeField] private Vector3 _autoHarvestOffset = new Vector3(0, 0.1f, 0);

        #endregion

        #region PRIVATE_VARS

        private FPCharacterAttacker _characterAttacker;
        private Transform _cameraTrans;

        private Vector3 _startCameraPos;
        private Vector3 _newRotationHorizontal;
        private Vector3 _newRotationVertical;
        private Vector3 _moveDirection;


        private CharacterController _characterController; //Перемещение персонажа
        private Animator _anim;

        /// <summary>
        /// Read only for its velocity, which drives the animator in AutoHarvester mode.
        /// </summary>
        private Pathfinding.AIPath _aIPath;

        private MoveStyle _currentMoveStyle = MoveStyle.Run;
        private ControlType _currentControlType;
        private float _moveStyleSwitchSpeed = 5f;

        /// <summary>
        /// When non-null, replaces mouse look each frame; SetLookAtTarget(null) gives control back
        /// to the mouse.
        /// </summary>
        private Transform _currentTarget;

        private EquipmentModule _equipmentModule;

        #endregion

        #region PROP

        public Transform CameraParent => _cameraParent;

        public MoveStyle CurrentMoveStyle => _currentMoveStyle;

        /// <summary>
        /// Gets the current type of the control.
        /// </summary>
        /// <value>The player control type.</value>
        public ControlType CurrentControlType => _currentControlType;

        #endregion

        #region UNITY_EVENTS

        private void Start()
        {
            _aIPath = GetComponent<Pathfinding.AIPath>();
            _equipmentModule = SingletonMonoBehaviour<ConcreteSharedLogic.src.UnitySharedLogic>.Instance.SharedLogic
                .Get<EquipmentModule>();
            // Takes the first entry of Camera.allCameras and scales its current clip planes, so
            // near becomes a tenth and far becomes half of their previous values.
            _cameraTrans = Camera.allCameras[0].transform;
            _cameraTrans.GetComponent<Camera>().nearClipPlane *= 0.1f;
            _cameraTrans.GetComponent<Camera>().farClipPlane *= 0.5f;
            _cameraTrans.position = _cameraParent.position;
            _cameraTrans.rotation = _cameraParent.rotation;
            // Placing the camera at the pivot before parenting it keeps a zero local offset, so it
            // follows the pivot's pitch exactly.
            _cameraTrans.parent = _cameraParent;
            // Stores the pivot's own local position, not the camera's, as the base that
            // GetCameraOffset adds to.
            _startCameraPos = _cameraParent.localPosition;

            _anim = GetComponent<Animator>();
            _characterController = GetComponent<CharacterController>();
            _characterAttacker = GetComponent<FPCharacterAttacker>();

            _currentMoveStyle = MoveStyle.Run;
        }

        public void SetMoveStyle(MoveStyle newStyle)
        {
            _currentMoveStyle = newStyle;
        }

        public void SetControlType(ControlType controlType)
        {
            _currentControlType = controlType;
        }


        public void SetMoveStyleRun()
        {
            _currentMoveStyle = MoveStyle.Run;
        }

        private void Update()
        {
            CameraMoving();
            CharacterMoving();

            UpdateAnimatorMoveDelta();

            var inputAttack = false;
            // Non-player control stops here, so an auto-harvested character sends no attack input
            // and does not update the attack speed.
            if (_currentControlType != ControlType.Player) 
                return;

            _attack.SetInputs(out inputAttack); //Атакуем

            _characterAttacker.SetAttackInputs(inputAttack);
            _anim.SetFloat(AnimatorHashes.AttackSpeed, _equipmentModule.GetAttackSpeedStat());
        }

        /// <summary>
        /// Points the body at the target with LookAt, reads the resulting local yaw, then restores
        /// the old angles, so the body turns only through the lerp in CameraMoving.
        /// </summary>
        private float GetYAngleForTarget(Transform currentTarget)
        {
            Vector3 oldYRotate = transform.localEulerAngles;

            transform.LookAt(currentTarget); //Делаем поворот в сторону цели
            float yAngle = transform.localEulerAngles.y;

            transform.localEulerAngles = oldYRotate;

            return yAngle;
        }

        /// <summary>
        /// Same save, LookAt and restore trick on the pivot, returning the local pitch that would
        /// face the target.
        /// </summary>
        private float GetXAngleForTarget(Transform currentTarget)
        {
            Vector3 oldXRotate = _cameraParent.localEulerAngles;

            _cameraParent.LookAt(currentTarget); //Делаем поворот в сторону цели
            float xAngle = _cameraParent.localEulerAngles.x;

            _cameraParent.localEulerAngles = oldXRotate;

            return xAngle;
        }

        /// <summary>
        /// AutoHarvester wins over Crouch; otherwise there is no offset.
        /// </summary>
        private Vector3 GetCameraOffset()
        {
            if (_currentControlType == ControlType.AutoHarvester)
            {
                return _autoHarvestOffset;
            }
            return _currentMoveStyle == MoveStyle.Crouch ? _crouchOffset : Vector3.zero;
        }

        /// <summary>
        /// At 60 fps this is 5/60 ≈ 0.083, so the pivot closes about 8% of the remaining height gap
        /// each frame.
        /// </summary>
        private float GetCameraPositionInterpolationCoeff() => Time.deltaTime * _moveStyleSwitchSpeed;

        private void CameraMoving()
        {
            Vector3 targetPos = _startCameraPos + GetCameraOffset();
            _cameraParent.localPosition = Vector3.Lerp(_cameraParent.localPosition, targetPos, GetCameraPositionInterpolationCoeff());

            float vertAxis = CustomInput.CustomAxis.AllAxis[_mouseVertInput].GetAxisValue();
            float horAxis = CustomInput.CustomAxis.AllAxis[_mouseHorInput].GetAxisValue();

            //Вращаем персонажа по Y
            float yAngle = transform.localEulerAngles.y + horAxis;
            // The vertical mouse value is subtracted because a positive Euler X in Unity tilts the
            // view downward.
            float xAngle = _cameraParent.localEulerAngles.x - vertAxis;

            if (_currentTarget != null)
            {
                yAngle = GetYAngleForTarget(_currentTarget);
                xAngle = GetXAngleForTarget(_currentTarget);
            }

            // Only the yaw is eased; the body keeps its current X, and Z stays 0 because it is
            // never assigned.
            _newRotationHorizontal.y = Mathf.LerpAngle(transform.localEulerAngles.y, yAngle, Time.deltaTime * _lookSens);
            _newRotationHorizontal.x = transform.localEulerAngles.x;

            //Вращаем камеру по x
            _newRotationVertical.y = transform.localEulerAngles.y;
            // The pivot's world rotation takes the body's yaw, so pitch is applied about the
            // body's heading.
            _newRotationVertical.x = Mathf.LerpAngle(
                _cameraParent.localEulerAngles.x, xAngle, Time.deltaTime * _lookSens);

            // localEulerAngles reports 0..360, so 350 becomes -10; without this, looking slightly
            // up would clamp straight to _maxLimit.
            if (_newRotationVertical.x > 180f)
                _newRotationVertical.x -= 360;

            _newRotationVertical.x = Mathf.Clamp(_newRotationVertical.x, _minLimit, _maxLimit);

            // Both are world rotations, so the pivot's rotation is fully set from the values
            // computed above.
            transform.rotation = Quaternion.Euler(_newRotationHorizontal);
            _cameraParent.rotation = Quaternion.Euler(_newRotationVertical);
        }

        private float GetAnimatorMoveDelta()
        {
            // AutoHarvester uses the pathfinder's velocity; every other type uses the horizontal
            // speed measured from the position change since the last call.
            return _currentControlType switch
            {
                ControlType.AutoHarvester => _aIPath.velocity.magnitude,
                _ => GetMoveDelta().magnitude
            };
        }

        private void UpdateAnimatorMoveDelta()
        {
            _anim.SetFloat(AnimatorHashes.MoveDelta, GetAnimatorMoveDelta());
        }

        private void CharacterMoving()
        {
            if (IsLockMove) return;
            //Горизонталь
            float horAxis = Mathf.Clamp(CustomInput.CustomAxis.AllAxis[_moveHorInput].GetAxisValue(), -1f, 1f);
            float vertAxis = Mathf.Clamp(CustomInput.CustomAxis.AllAxis[_moveVertInput].GetAxisValue(), -1f, 1f);

            // Turns local stick input into a world direction on the body's current heading.
            _moveDirection = transform.TransformDirection(new Vector3(horAxis, 0, vertAxis));

            _characterController.Move(_moveDirection * Time.deltaTime * GetResultSpeed());
            // Gravity is a separate Move of constant velocity each frame; it does not build up
            // over time.
            _characterController.Move(Physics.gravity * Time.deltaTime);
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Zero marks the first call, which seeds the position and returns zero speed; a character
        /// standing exactly at the origin is treated the same way.
        /// </summary>
        private Vector3 _oldPos = Vector3.zero;
        private Vector3 GetMoveDelta()
        {
            if (_oldPos == Vector3.zero)
                _oldPos = transform.position;

            // For example, moving 0.1 units in a 0.02 s frame gives 5 units/s; Y is zeroed so
            // falling does not count as moving.
            Vector3 moveDelta = (transform.position - _oldPos) / Time.deltaTime;
            _oldPos = transform.position;
            moveDelta.y = 0;
            return moveDelta;
        }

        /// <summary>
        /// For example, _speed 10 and a speed stat of 30 give 12 when running and 10 × 0.56 + 2 =
        /// 7.6 when crouching; the equipment term is added after the crouch factor, so crouching
        /// does not scale it.
        /// </summary>
        public float GetResultSpeed()
        {
            var playerSpeedCoeff = _equipmentModule.GetPlayerSpeedStat() / 15;
            return _speed * (_currentMoveStyle == MoveStyle.Crouch ? 0.56f : 1)
                          + playerSpeedCoeff;
        }

        public void SetLookAtTarget(Transform target)
        {
            _currentTarget = target;
        }

        #endregion
    }
}
