/*
 * Flies a pooled arrow either in a homing arc onto a target or in a straight, gravity-bent line.
 * LaunchTo takes one arrow out of the inventory and then starts one of two coroutines. Both
 * coroutines move selfTrans each frame and turn the trail on for the flight. Each ends by handing
 * the object back to SmartPool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowScript : MonoBehaviour {
    [SerializeField]
    TrailRenderer trailRenderer;
    [SerializeField]
    Transform selfTrans;
    Vector3 startPos;
    Vector3 virtPos;
    Vector3 actPos;
    public float launchForce = 10f;
    [SerializeField]
    [Range(0, 10)]
    float h = 10.0f;
    float startDistance;
    float curDistance;
    public float gravForce = 1.5f;

    public Transform targetTrans;
    public EnvironmentObject eo;
    IEnumerator followTarget;

    /// <summary>
    /// A target without an AI.SmartAI component is dropped, so the arrow flies unguided instead of
    /// homing.
    /// </summary>
    public void LaunchTo(EnvironmentObject eo = null, int startDamage = 0)
    {

        if (eo && !eo.GetComponent<AI.SmartAI>())
        {
            eo = null;
        }
        InventoryDB.inventoryDB.AddItem((int)GameItems.AllItems.MakeshiftWoodenArrows, -1);
        this.eo = eo;
        if (eo)
        {
            targetTrans = eo.transform;
        }
        // The coroutine is kept in followTarget so FollowTarget can stop itself when it finishes.
        followTarget = eo ? FollowTarget(startDamage) : FollowTargetSimple() as IEnumerator;
        StartCoroutine(followTarget);
    }

    IEnumerator FollowTarget(int startDamage)
    {
        trailRenderer.enabled = true;
        startPos = selfTrans.position;
        virtPos = startPos;
        curDistance = Mathf.Infinity;
        while (curDistance > 1)
        {
            // The arc is measured from the launch point to the target's current position. A moving
            // target therefore rescales the arc every frame.
            startDistance = Vector3.Distance(startPos, targetTrans.position);
            virtPos = Vector3.MoveTowards(virtPos, targetTrans.position, Time.deltaTime * launchForce);
            curDistance = Vector3.Distance(virtPos, targetTrans.position);
            // The height is h·sin(π·(1 − cur/start)). With h=10 at the halfway point,
            // cur/start=0.5 gives sin(π/2)=1, so the arrow is 10 units up. The height is 0 at both
            // ends.
            actPos = virtPos + Vector3.up * h * Mathf.Sin(Mathf.PI * (1f - curDistance / startDistance));
            // Euler(90,0,0) turns local up onto the travel direction. The model flies up-axis
            // first, which FollowTargetSimple also relies on.
            selfTrans.rotation = Quaternion.LookRotation(actPos - selfTrans.position) * Quaternion.Euler(90, 0, 0);
            selfTrans.position = actPos;

            yield return null;
        }
        trailRenderer.enabled = false;
        // Damage is the arrow item's balance value plus the bonus passed to LaunchTo.
        int damage = BalanceManager.GetItemData(GameItems.AllItems.MakeshiftWoodenArrows).damageScores;
        eo.GetDamage(damage + startDamage, GameItems.DamageType.Animal, PlayerStats.instance.transform);
        if (Interface_TargetInfo.instance != null)
        {
            Interface_TargetInfo.instance.SetInto(eo.Health.Percents, eo.objectType.ToString());
        }
        // Parenting to the target makes the arrow stick to it until it is despawned.
        selfTrans.parent = targetTrans;
        Debug.Log(targetTrans.name);
        SmartPool.Instance.Despawn(gameObject, 1);

        StopCoroutine(followTarget);
        followTarget = null;
    }

    Vector3 newPos;
    float speed;
    Ray ray;
    RaycastHit hit;
    IEnumerator FollowTargetSimple()
    {
        trailRenderer.enabled = true;
        while (true)
        {
            yield return null;
            // Moves along the arrow's up axis with a constant downward term. Because the arrow is
            // turned toward each new position, the path bends downward over time.
            newPos = selfTrans.position + (selfTrans.up * launchForce + Vector3.down * gravForce) * Time.deltaTime;
            speed = Vector3.Distance(newPos, selfTrans.position);
            ray = new Ray(selfTrans.position, newPos - selfTrans.position);
            // The ray covers exactly this frame's step and ignores triggers, so a hit means the
            // arrow would pass through something this frame.
            if (Physics.Raycast(ray, out hit, speed, Physics.AllLayers, QueryTriggerInteraction.Ignore))
            {
                // Hits on anything in the player's own hierarchy are skipped, so the arrow does
                // not stop on its shooter.
                if (hit.transform.root != GameObject.FindGameObjectWithTag("Player").transform.root)
                {
                    this.enabled = false;
                    break;
                }
            }
            selfTrans.LookAt(newPos);
            selfTrans.rotation *= Quaternion.Euler(90, 0, 0);
            selfTrans.position = newPos;
        }
        trailRenderer.enabled = false;
        SmartPool.Instance.Despawn(gameObject, 3);
    }
}
