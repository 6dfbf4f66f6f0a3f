/*
 * Drives a humanoid character through its Animator and CharacterController: Move feeds damped
 * input into the blend parameters, JumpEnum is a coroutine that lifts the controller in two timed
 * phases, and CharacterRotate turns the body toward targetTrans, either at once or with a
 * turn-in-place animation when the character stands still. LookAtIK and MoveLimbTo set look-at and
 * limb IK targets. Rotation keeps state across calls in oldRot, isRot and isRotation, so
 * CharacterRotate must run every frame to finish a turn.
 */
using UnityEngine;
using System.Collections;
using System;

[System.Serializable]
public class CharacterMain
{
    public Animator anim;
    public CharacterController charContr;

    Ray ray;
    RaycastHit hit;
    RaycastHit[] hits;
    int hitNum;

    [Range(0f, 10f)]
    public float sens = 3f;
    [Range(0f, 20f)]
    public float jumpForce = 9f;

    Vector3 newJump;
    [HideInInspector]
    public bool isJump;

    public IEnumerator jumpEnum;
    public Transform bodyTrans;
    public Transform targetTrans;

    [Range(0f, 360f)]
    public float luft = 90f;

    float angleBetween;
    bool isRotation;
    bool isRot;
    Vector3 oldRot;

    [Range(0f, 1f)]
    public float IKWeight = 1f;
    [Range(0f, 1f)]
    public float IKBodyWeight = 0.5f;
    [Range(0f, 1f)]
    public float IKHeadWeight = 0.7f;
    [Range(0f, 1f)]
    public float IKEyesWight = 0.9f;
    /// <summary>
    /// Passed as the clamp weight of SetLookAtWeight: 0 leaves the look-at unrestricted, 1
    /// restricts it fully.
    /// </summary>
    [Range(0f, 1f)]
    public float IKClamp;

    public Transform headTrans;
    public Transform targetIKTrans;

    public void Move(float vertInput, float horInput, float stateInput, float deltaTime)
    {
        // The damp time is 1 / sens, so the default sens of 3 reaches a new input value over about
        // 0.33 s; a sens of 0 gives an infinite damp time.
        anim.SetFloat("Forward", vertInput, 1f / sens, deltaTime);
        anim.SetFloat("Strafe", horInput, 1f / sens, deltaTime);
        anim.SetFloat("State", stateInput, 1f / sens, deltaTime);
    }

    public IEnumerator JumpEnum()
    {
        // The agent is switched off for the jump and switched back on at the end.
        NavMeshAgent navAgent = charContr.GetComponent<NavMeshAgent>();
        if (navAgent)
        {
            navAgent.enabled = false;
        }
        UserControl.RaiseOnJump();
        newJump = Vector3.zero;
        var t = Time.time;
        // Time is read after each end-of-frame wait, so the first Move comes one frame after the
        // start. The rise runs at jumpForce units per second, for example 9 × 0.25 = about 2.25
        // units, followed by a 0.1 s phase at half speed, about 0.45 units.
        while (Time.time - t < 0.25f)
        {
            yield return new WaitForEndOfFrame();
            newJump.y = jumpForce * Time.deltaTime;
            charContr.Move(newJump);
        }

        t = Time.time;
        while (Time.time - t < 0.1f)
        {
            yield return new WaitForEndOfFrame();
            newJump.y = jumpForce / 2 * Time.deltaTime;
            charContr.Move(newJump);
        }
        if (navAgent)
        {
            navAgent.enabled = true;
        }
        newJump = Vector3.zero;
        // jumpEnum goes back to null only after both phases have run.
        jumpEnum = null;
    }

    public void CharacterRotate(float vertInput, float horInput, float deltaTime, bool simpleRot = true)
    {
        // Simple mode: LookAt gives the yaw toward the target, then the old pitch and roll are put
        // back, so the body turns only about the vertical axis.
        if (simpleRot)
        {
            oldRot = bodyTrans.eulerAngles;
            bodyTrans.LookAt(targetTrans.position);
            oldRot.y = bodyTrans.eulerAngles.y;
            bodyTrans.eulerAngles = oldRot;
        }
        else
        {

            // isRot is true only when there is no movement input, that is, when the character
            // stands still.
            isRot = (vertInput == 0 && horInput == 0) ? true : false;
            oldRot = bodyTrans.eulerAngles;
            // LookAt works only as a probe here. The old angles are restored at the end, so the
            // target yaw is used only to measure the signed gap in [-180, 180].
            bodyTrans.LookAt(targetTrans.position);
            angleBetween = Mathf.DeltaAngle(bodyTrans.eulerAngles.y, oldRot.y);
            // A positive gap sets Rot to -1 and a negative one sets it to +1, so the turn
            // animation picks its direction.
            anim.SetFloat("Rot", (angleBetween > 0) ? -1 : 1, 1f / sens, deltaTime);
            angleBetween = Mathf.Abs(angleBetween);

            // While moving, the yaw eases toward the target by deltaTime × sens of the gap each
            // frame, for example 0.02 × 3 = 6 %. While standing, the turn state starts only when
            // the gap exceeds luft.
            if (!isRot)
                oldRot.y = Mathf.LerpAngle(oldRot.y, bodyTrans.eulerAngles.y, deltaTime * sens);
            else if (angleBetween > luft)
            {
                isRotation = true;
            }
            bodyTrans.eulerAngles = oldRot;

            // Outside the turn state the isRot bool in the Animator is left as it is.
            if (!isRotation)
            {
                return;
            }

            // The turn ends once the gap in radians falls to deltaTime × sens or less. For
            // example, 0.02 × 3 = 0.06 rad, about 3.4°.
            if (angleBetween * Mathf.Deg2Rad <= deltaTime * sens)
            {
                isRotation = isRot = false;
            }

            anim.SetBool("isRot", isRot);
        }
    }

    public void LookAtIK()
    {
        // Unity applies look-at weight and position only when they are set during the IK pass
        // (OnAnimatorIK).
        anim.SetLookAtWeight(IKWeight, IKBodyWeight, IKHeadWeight, IKEyesWight, IKClamp);
        anim.SetLookAtPosition(targetIKTrans.position);
    }

    public void MoveLimbTo(Limb limb, float weight)
    {
        // One weight drives goal position, goal rotation and the hint. At 0 the limb follows the
        // animation, and at 1 it is pinned to goalTargetTrans, bending toward hintTargetTrans.
        anim.SetIKPositionWeight(limb.limbGoal, weight);
        anim.SetIKPosition(limb.limbGoal, limb.goalTargetTrans.position);

        anim.SetIKRotationWeight(limb.limbGoal, weight);
        anim.SetIKRotation(limb.limbGoal, limb.goalTargetTrans.rotation);

        anim.SetIKHintPositionWeight(limb.limbHint, weight);
        anim.SetIKHintPosition(limb.limbHint, limb.hintTargetTrans.position);
    }
}
