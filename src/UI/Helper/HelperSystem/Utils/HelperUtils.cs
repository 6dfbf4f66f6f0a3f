using UnityEngine;

namespace HelperSystem.Utils
{
    public static class HelperUtils
    {
        public static float GetSide(Vector3 screenPosition)
        {
            return screenPosition.x > Screen.width * 0.5f ? -1.0f : 1.0f;
        }
    }
}
