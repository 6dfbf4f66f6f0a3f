/*
 * Free-flying camera: the movement axes push it along its own forward and right each frame, 30
 * times harder while Jump is held. The rotation axes turn it, with pitch clamped to
 * cameraMinMaxAngle and roll fixed at 0.
 */
using CnControls;
using UnityEngine;
public class FlyCamera : MonoBehaviour
{
    public string horizontalAxisMove = "Horizontal";
    public string verticalAxisMove = "Vertical";

    public string horizontalAxisRotate = "MouseTouchX";
    public string verticalAxisRotate = "MouseTouchY";

    [SerializeField]
    private Vector2 cameraMinMaxAngle = new Vector2(-45f, 60f);

    /// <summary>
    /// _camH holds only this frame's yaw change, which is added to the current yaw, while _camV
    /// accumulates pitch.
    /// </summary>
    private float _camH = 0f;
    public float _camV = 0f;

    private void Update()
    {
        float vertical = CnInputManager.GetAxis(verticalAxisMove);
        float horizontal = CnInputManager.GetAxis(horizontalAxisMove);

        if (CnInputManager.GetButton("Jump"))
        {
            vertical *= 30;
            horizontal *= 30;
        }

        _camV -= CnInputManager.GetAxis(verticalAxisRotate) * Time.deltaTime;
        _camH = CnInputManager.GetAxis(horizontalAxisRotate) * Time.deltaTime;

        // With the default range, pitch stays between -45 and 60 degrees.
        _camV = Mathf.Clamp(_camV, cameraMinMaxAngle.x, cameraMinMaxAngle.y);
        transform.rotation = Quaternion.Euler(_camV, transform.rotation.eulerAngles.y + _camH, 0f);

        transform.position += transform.forward * vertical;
        transform.position += transform.right * horizontal;
    }
}
