// Stand-in for the Unity engine: UnityEngine.RectTransformUtility.
using System;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        // Where the ray through the screen point (from the camera, or straight into the screen without one)
        // meets the plane of the rectangle; false when it does not.
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            Ray ray = cam != null
                ? cam.ScreenPointToRay(screenPoint)
                : new Ray(new Vector3(screenPoint.x, screenPoint.y, -100f), Vector3.forward);
            Vector3 normal = rect.rotation * new Vector3(0f, 0f, -1f);
            float denominator = Dot(ray.direction, normal);
            if (Math.Abs(denominator) < 1E-06f)
            {
                return false;
            }
            float distance = Dot(rect.position - ray.origin, normal) / denominator;
            if (distance < 0f)
            {
                return false;
            }
            worldPoint = ray.origin + ray.direction * distance;
            return true;
        }

        private static float Dot(Vector3 a, Vector3 b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z;
        }
    }
}
