/*
 * Sets the object's world Euler angles to a fixed inspector value when SetAngle is called; the
 * component has no Unity callbacks of its own.
 */
namespace Core.Building
{
    using UnityEngine;

    public class PermanentRotation : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _permanentAngle;

        public void SetAngle()
        {
            transform.eulerAngles = _permanentAngle;
        }
    }
}
