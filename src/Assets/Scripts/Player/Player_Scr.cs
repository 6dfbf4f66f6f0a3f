/*
 * Drives the cutscene player from outside. Move sets the animator's Vert value and steps the body
 * along its forward by value times moveSpeed per second. SetCameraPoint picks a camera point by
 * enum index, and LateUpdate eases the camera toward it each frame. OpenChestFull plays the
 * player's open trigger, waits one second, then opens the chest's animator if it has one.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The player of the older game's opening cutscene: walks forward by its animator, turns its camera to
/// a camera point at a set speed, and opens the chest it walks to.
/// </summary>
public class Player_Scr : MonoBehaviour
{
    public enum AnimatorStateType
    {
        Up,
        Down
    }

    public enum CameraPointType
    {
        FPS,
        TwoLegs
    }

    public Animator anim;
    public Transform cameraTrans;

    [SerializeField] private Transform[] cameraPoints;
    [SerializeField] private Transform chest;
    [SerializeField] private GameObject controls;
    [SerializeField] private float moveSpeed = 1.5f;

    private Transform _cameraPoint;
    private float _cameraSpeed = 5f;

    public void Move(float value)
    {
        anim.SetFloat("Vert", value);
        transform.position += transform.forward * (value * moveSpeed * Time.deltaTime);
    }

    public void SetTrigger(AnimatorStateType type)
    {
        // The trigger names are the enum names, so the animator needs triggers called Up and Down.
        anim.SetTrigger(type.ToString());
    }

    public void SetCameraPoint(CameraPointType type)
    {
        // The enum order must match the cameraPoints array: FPS is element 0 and TwoLegs is
        // element 1.
        _cameraPoint = cameraPoints[(int)type];
    }

    public void SetCameraSpeed(float speed)
    {
        _cameraSpeed = speed;
    }

    public float GetDistanceToChest()
    {
        return (chest.position - transform.position).magnitude;
    }

    public void SetControls(bool state)
    {
        controls.SetActive(state);
    }

    public void SetRHIKState(bool state)
    {
        anim.SetBool("RightHandIK", state);
    }

    public IEnumerator OpenChestFull()
    {
        anim.SetTrigger("OpenChest");
        yield return new WaitForSeconds(1f);
        var chestAnimator = chest.GetComponent<Animator>();
        if (chestAnimator != null)
        {
            chestAnimator.SetBool("Open", true);
        }
    }

    private void LateUpdate()
    {
        // Until SetCameraPoint is called there is no target, and the camera stays where it is.
        if (_cameraPoint == null)
        {
            return;
        }
        // Lerp by speed times frame time closes that share of the remaining gap each frame. At
        // speed 5 and 0.02 s a frame that is 10% per frame, so the camera eases in; Lerp clamps a
        // fraction over 1 to 1.
        var step = _cameraSpeed * Time.deltaTime;
        cameraTrans.position = Vector3.Lerp(cameraTrans.position, _cameraPoint.position, step);
        cameraTrans.rotation = Quaternion.Lerp(cameraTrans.rotation, _cameraPoint.rotation, step);
    }
}
