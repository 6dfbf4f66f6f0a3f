/*
 * Turns custom input axes and buttons into per-frame character commands. MovingInput clamps the
 * movement axes and steers a hidden target transform, placed at a fixed offset from the head. The
 * mouse turns that target, or it swings smoothly toward a look-at transform when one is set.
 * AttackInput reports the state of one button. Init must run before the aiming overload of
 * SetInputs, since it supplies the head and creates the target object that both branches use.
 */
using System;
using System.Runtime.CompilerServices;
using CustomInput;
using Core.Settings;
using UnityEngine;
using UnityEngine.Serialization;

namespace Core.Character.InputSpace
{
    [Serializable]
    public class MovingInput
    {
        [SerializeField] private string _moveVertInput = "Vertical", _moveHorInput = "Horizontal",
            _mouseVertInput = "Mouse Y", _mouseHorInput = "Mouse X";

        /// <summary>
        /// Local-space offset, rotated by the target's rotation and added to the head position;
        /// with the default, the returned point is 10 units ahead along the aim.
        /// </summary>
        [SerializeField] private Vector3 _targetOffset = new Vector3(0, 0, 10);
        [SerializeField] private float _targetSens = 3;
        [SerializeField] private float _lookAtTargetSens = 3;

        [SerializeField] private float _minLimit = -10, _maxLimit = 80;


        [SerializeField] private Transform _lookAtTrans;

        private Transform _targetTrans;
        private Transform _headTrans;


        private Vector3 _newTargetAngle;

        public MovingInput()
        {

        }

        void OnEnable()
        {
            SettingsController.onSettingsUpdated += UpdateSettings;
        }

        void OnDisable()
        {
            SettingsController.onSettingsUpdated -= UpdateSettings;
        }

        /// <summary>
        /// Replaces the mouse turning speed with the stored sensitivity setting.
        /// </summary>
        void UpdateSettings()
        {
            _targetSens = SettingsController.GetSettingsByType(SettingsController.SettingsType.Sensetivity);
        }

        public void Init(Transform headTrans)
        {
            _headTrans = headTrans;
            // Unsubscribing before subscribing keeps a single UpdateSettings handler even if Init
            // is called more than once.
            OnDisable();
            OnEnable();
            _targetTrans = new GameObject("CharTarget").transform;
            _targetTrans.rotation = headTrans.root.rotation;
            _newTargetAngle = Vector3.zero;
        }

        public void SetInputs(out Vector2 moveInput, out Vector3 targetPos, float deltaTime)
        {
            SetInputs(out moveInput);

            float mouseVert = CustomAxis.AllAxis[_mouseVertInput].GetAxisValue();
            float mouseHor = CustomAxis.AllAxis[_mouseHorInput].GetAxisValue();

            if (_lookAtTrans == null)
            {
                // Mouse mode: yaw and pitch start from the target's current angles and each frame
                // move a fraction deltaTime * _lookAtTargetSens toward the mouse-shifted angle.
                _newTargetAngle.y = Mathf.LerpAngle(_targetTrans.localEulerAngles.y,
                    _targetTrans.localEulerAngles.y + mouseHor * _targetSens, deltaTime * _lookAtTargetSens);
                _newTargetAngle.x = Mathf.LerpAngle(_targetTrans.localEulerAngles.x,
                    _targetTrans.localEulerAngles.x - mouseVert * _targetSens, deltaTime * _lookAtTargetSens);
            }
            else
            {
                var targetDir = _lookAtTrans.position - _headTrans.position;
                var dirMagnitude = targetDir.magnitude;
                var normTargetDir = targetDir / dirMagnitude;
                // Look-at mode: pointing the target at the look-at transform yields the wanted
                // angles, which the stored angles then approach by the same lerp fraction.
                _targetTrans.forward = normTargetDir;
                _newTargetAngle.y = Mathf.LerpAngle(_newTargetAngle.y, _targetTrans.localEulerAngles.y,
                    deltaTime * _lookAtTargetSens);
                _newTargetAngle.x = Mathf.LerpAngle(_newTargetAngle.x, _targetTrans.localEulerAngles.x,
                    deltaTime * _lookAtTargetSens);
            }

            // Euler x comes back in 0..360, so pitch is shifted to -180..180 before clamping; for
            // example 350 becomes -10, which the default limits of -10 to 80 keep.
            if (_newTargetAngle.x > 180)
            {
                _newTargetAngle.x -= 360;
            }

            _newTargetAngle.x = Mathf.Clamp(_newTargetAngle.x, _minLimit, _maxLimit);


            _targetTrans.localEulerAngles = _newTargetAngle;
            _targetTrans.position = _targetTrans.localRotation * _targetOffset + _headTrans.position;

            targetPos = _targetTrans.position;
        }


        public void SetInputs(out Vector2 moveInput)
        {
            // Each axis is clamped separately, so a diagonal can reach (1, 1).
            float moveVert = Mathf.Clamp(CustomAxis.AllAxis[_moveVertInput].GetAxisValue(), -1, 1);
            float moveHor = Mathf.Clamp(CustomAxis.AllAxis[_moveHorInput].GetAxisValue(), -1, 1);

            moveInput.x = moveHor;
            moveInput.y = moveVert;
        }

        public void SetLookAtTarget(Transform lookAtTrans)
        {
            _lookAtTrans = lookAtTrans;
        }
    }


    [Serializable]
    public class AttackInput
    {
        [SerializeField] private string _attackInput = "Fire1";


        private bool _isAttack;

        public AttackInput()
        {
        }

        public void SetInputs(out bool isAttack)
        {
            _isAttack = CustomButton.AllButtons1[_attackInput].GetButton();

            isAttack = _isAttack;
        }
    }
}
