using UnityEngine;

namespace GALMEZA
{
    // Whether a target lies within a field of view: the angle between the view direction and the
    // direction to the target is at most half the view angle.
    public static class InFOV
    {
        public static bool IsInFOVInAngles(Vector3 viewPos, Vector3 viewForward, Vector3 targetPos, float angle)
        {
            var forward = viewForward.normalized;
            var toTarget = (targetPos - viewPos).normalized;
            var cos = forward.x * toTarget.x + forward.y * toTarget.y + forward.z * toTarget.z;
            var between = System.Math.Acos(System.Math.Clamp(cos, -1f, 1f)) * 180.0 / System.Math.PI;
            return between <= angle * 0.5f;
        }

        public static bool IsInFOVInAngles(Transform viewTrans, Transform targetTrans, float angle)
        {
            return IsInFOVInAngles(viewTrans.position, viewTrans.forward, targetTrans.position, angle);
        }
    }
}
