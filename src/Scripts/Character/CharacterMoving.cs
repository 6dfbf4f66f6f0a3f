/*
 * Turns movement input into damped Animator floats, look-at IK and body yaw. Which optional
 * animator parameters exist is checked once when the object is built. While moving, the body yaw
 * eases toward the look target. When idle, Rot only starts a turn once the angle passes
 * RotationLuft, and it reports the turn through the Rot and isRot parameters.
 */
using UnityEngine;

namespace Core.Character
{
    [System.Serializable]
    public class CharacterMoving
    {
        private Moving _movingParams;

        private Animator _anim;
        private MoveStats _moveStats;

        private bool _isRotation;
        private bool _containState;
        private bool _containRot;
        private bool _containIsRot;

        public CharacterMoving(Animator anim, MoveStats moveStats, Moving movingParams)
        {
            _anim = anim;
            _moveStats = moveStats;
            _movingParams = movingParams;
            // Optional parameters are detected once, so animators without them are skipped rather
            // than written to.
            _containState = AnimContainParam.ContainsParam(_anim, AnimatorHashes.State);
            _containRot = AnimContainParam.ContainsParam(_anim, AnimatorHashes.Rot);
            _containIsRot = AnimContainParam.ContainsParam(_anim, AnimatorHashes.isRot);
        }

        public MoveStats CurrentMoveStats => _moveStats;

        public void Move(Transform bodyTrans, Vector3 targetTransPos, Vector2 moveAxis, float state,
            bool isSimpleRot, float deltaTime)
        {
            // The damp time is the inverse of AnimSens; the default 7 gives about 0.14 s.
            var animSpeed = 1 / _moveStats.AnimSens;

            //floats
            _anim.SetFloat(_movingParams.Vertical, moveAxis.y, animSpeed, deltaTime);
            _anim.SetFloat(_movingParams.Horizontal, moveAxis.x, animSpeed, deltaTime);
            if (_containState) _anim.SetFloat(_movingParams.State, state, animSpeed, deltaTime);
            _anim.SetLookAtWeight(_moveStats.IKWeight, _moveStats.IKBodyWeight,
                _moveStats.IKHeadWeight, _moveStats.IKEyesWeight, _moveStats.IKClamp);

            _anim.SetLookAtPosition(targetTransPos);

            //Rotating
            var isRot = isSimpleRot
                ? false
                : Mathf.Abs(moveAxis.x) < Mathf.Epsilon && Mathf.Abs(moveAxis.y) < Mathf.Epsilon;

            Rot(bodyTrans, targetTransPos, isRot, deltaTime);
        }

        private void Rot(Transform bodyTrans, Vector3 targetTransPos, bool isRot, float deltaTime)
        {
            // LookAt is used only to measure the wanted yaw; the saved angles are written back
            // below with just Y changed, so pitch and roll stay as they were.
            var oldRotate = bodyTrans.eulerAngles;

            //вращение корпуса
            bodyTrans.LookAt(targetTransPos);
            //получение угла вращения
            var deltaRotY = Mathf.DeltaAngle(bodyTrans.eulerAngles.y, oldRotate.y);

            if (_containRot)
                _anim.SetFloat(_movingParams.Rot, deltaRotY < 0 ? 1f : -1f, 1 / _moveStats.AnimSens, deltaTime);

            deltaRotY = Mathf.Abs(deltaRotY);
            // From here deltaTime is scaled by AnimSens and serves both as the lerp factor and as
            // the end-of-turn threshold.
            deltaTime *= _moveStats.AnimSens;

            // While moving, yaw eases toward the target; while idle, yaw is left alone and a turn
            // is flagged only past RotationLuft degrees.
            if (!isRot)
                oldRotate.y = Mathf.LerpAngle(oldRotate.y, bodyTrans.eulerAngles.y, deltaTime);
            else if (deltaRotY > _moveStats.RotationLuft)
                _isRotation = true;

            bodyTrans.eulerAngles = oldRotate;

            if (!_isRotation) return;

            // The turn ends once the remaining angle in radians is at most the scaled deltaTime;
            // for example, 7 × 0.016 = 0.112 rad, about 6.4°.
            if (deltaRotY * Mathf.Deg2Rad <= deltaTime)
                _isRotation = isRot = false;

            // isRot stays true during an idle turn and becomes false on the frame the turn ends.
            if (_containIsRot) _anim.SetBool(_movingParams.IsRot, isRot);
        }
    }

    /// <summary>
    /// Animator parameter names passed to SetFloat and SetBool.
    /// </summary>
    [System.Serializable]
    public class Moving
    {
        public string Vertical = "Vert";
        public string Horizontal = "Hor";
        public string State = "State";
        public string IsRot = "isRot";
        public string Rot = "Rot";
    }
}
