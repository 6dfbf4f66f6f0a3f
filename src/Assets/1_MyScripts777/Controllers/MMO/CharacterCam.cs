/*
 * Two camera rigs. TPCam orbits targetTrans using touch or mouse axes from CnInputManager, with
 * limited pitch, and FPCam aims straight at its target with no roll.
 */
using UnityEngine;

[System.Serializable]
public class TPCam
{
    public Transform camTrans;
    public Transform targetTrans;

    [Range(0f, 50f)]
    public float sens = 3f;
    [Range(-90f, 90f)]
    public float minLimit = -10;
    [Range(-90f, 90f)]
    public float maxLimit = 80;

    public Vector3 offset;

    [HideInInspector]
    public float deltaTime;
    public Vector3 newRot;


    public void rotCam()
    {
        // Pitch builds up in newRot.x and is clamped to [minLimit, maxLimit]. Yaw is read again
        // from the camera each call, then the input is added. deltaTime must be set before the
        // call.
        newRot.x -= CnControls.CnInputManager.GetAxis("MouseTouchY") * sens * deltaTime;
        newRot.x = Mathf.Clamp(newRot.x, minLimit, maxLimit);
        newRot.y = camTrans.eulerAngles.y + CnControls.CnInputManager.GetAxis("MouseTouchX") * sens * deltaTime;
        camTrans.eulerAngles = newRot;
        // The offset is in the camera's own frame, so (0, 2, -5) keeps the camera 5 units behind
        // the target and 2 units above it, whatever the yaw.
        camTrans.position = camTrans.rotation * offset + targetTrans.position;
    }

    public void SetSensetivity(int value)
    {
        sens = value;
    }
}

[System.Serializable]
public class FPCam
{
    public Transform camTrans;
    public Transform targetTrans;

    Vector3 newRot;

    public void rotCam()
    {
        camTrans.LookAt(targetTrans.position);
        newRot = camTrans.eulerAngles;
        // Roll is zeroed so LookAt never leaves the camera tilted.
        newRot.z = 0;
        camTrans.eulerAngles = newRot;
    }
}
