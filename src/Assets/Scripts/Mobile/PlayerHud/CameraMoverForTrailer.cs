/*
 * Moves the trailer camera along consecutive pairs of _cameraPoints, blending position and
 * rotation over 1 / _cameraSpeed seconds per segment, and loops back to the first segment after
 * the last.
 */
using UnityEngine;

public class CameraMoverForTrailer : MonoBehaviour
{
    [SerializeField] private Transform _trailerCamera;
    [SerializeField] private Transform[] _cameraPoints;
    private float _time;

    [SerializeField] private float _cameraSpeed = 1;
    private int _actualPoint = 1;

    private void Update()
    {
        if (_time < 1)
        {
            _time += Time.deltaTime * _cameraSpeed;
            _trailerCamera.position = Vector3.Lerp(_cameraPoints[_actualPoint - 1].position,
                _cameraPoints[_actualPoint].position, _time);
            _trailerCamera.rotation = Quaternion.Lerp(_cameraPoints[_actualPoint - 1].rotation,
                _cameraPoints[_actualPoint].rotation, _time);
        }
        else
        {
            // The frame that reaches 1 only resets without moving. The index wraps to 1, not 0,
            // because each segment starts at _actualPoint - 1, so at least two points are needed.
            _time = 0;
            _actualPoint++;
            if (_actualPoint >= _cameraPoints.Length)
            {
                _actualPoint = 1;
            }
        }
    }
}
