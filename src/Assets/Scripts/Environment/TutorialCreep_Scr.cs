/*
 * Drives a tutorial creature that chases the player and slows time as it closes in. IEUpdate is a
 * public coroutine that loops every frame while Health.Percents is above zero. Each pass it finds
 * the Player-tagged object if needed, waits out a "roar" state, steers the NavMeshAgent to the
 * player, feeds its forward speed to the animator and turns toward the player. Distance bands then
 * trigger a jump, lower timeScale step by step, and under 3 units make the player attack along the
 * main camera's view. After the loop, time scale and attack animation speed are restored and the
 * Dead flag is set. Destroy stops and disables the agent and the collider.
 */
using System.Collections;
using UnityEngine;

public class TutorialCreep_Scr : EnvironmentObject
{
    /// <summary>
    /// The timeScale applied in the 3 to 3.5 unit band.
    /// </summary>
    public const float endTime = 0.05f;
    public Transform player;
    public Collider rigidCollider;
    public Animation creepAnim;
    public Animator creepAnimator;
    public Transform selfTrans;
    public NavMeshAgent navMesh;
    public GameObject[] dropPrafabs;

    /// <summary>
    /// The position from the previous loop pass, used to derive the movement speed.
    /// </summary>
    Vector3 oldPos;

    public IEnumerator IEUpdate()
    {
        creepAnimator.enabled = true;
        // The player's attack animation plays at four times speed during the chase and is set back
        // to 1 after the loop.
        PlayerAttack.instance.anim.speed = 4;
        while (Health.Percents > 0)
        {
            yield return null;
            if (player == null)
            {
                if (!GameObject.FindGameObjectWithTag("Player"))
                    continue;
                player = GameObject.FindGameObjectWithTag("Player").transform;
            }

            while (creepAnimator.GetCurrentAnimatorStateInfo(0).IsName("roar"))
                yield return null;


            navMesh.stoppingDistance = 0;
            if (navMesh.enabled)
                navMesh.SetDestination(player.position);
            Vector3 differencePosition = transform.position - oldPos;
            oldPos = transform.position;
            differencePosition = transform.InverseTransformDirection(differencePosition);
            // Forward speed is the local z displacement per unscaled second, clamped to 0 through
            // navMesh.speed. Example: 0.02 units over 0.01 s gives 2. Unscaled time is used
            // because timeScale is lowered below.
            float speedFW = Mathf.Clamp(differencePosition.z / Time.unscaledDeltaTime, 0, navMesh.speed);
            // The State parameter moves toward that speed by a fraction of unscaledDeltaTime × 2
            // each frame instead of jumping to it.
            creepAnimator.SetFloat("State", Mathf.Lerp(creepAnimator.GetFloat("State"), speedFW, Time.unscaledDeltaTime * 2));
            float distance = Vector3.Distance(selfTrans.position, player.position);
            Vector3 oldRot = selfTrans.localEulerAngles;
            //Быстрый разворот к игроку
            selfTrans.LookAt(player.position);
            // LookAt sets the full rotation, then the angles are lerped from the old ones so the
            // creature turns only part of the way each frame.
            selfTrans.eulerAngles = Vector3.Lerp(oldRot, selfTrans.eulerAngles, Time.unscaledDeltaTime * 1f);
            // Bands are tested from the nearest outward: under 3 attack; 3 to 3.5 near-frozen time
            // and aggressive control; 3.5 to 4 quarter speed; 4 to 4.5 half speed; 4.5 to 5 jump.
            // Example: a distance of 3.8 sets timeScale to 0.25.
            if (distance < 3f)
            {
                PlayerAttack.instance.Attack(new Ray(Camera.main.transform.position, Camera.main.transform.forward));
            }
            else if (distance < 3.5f)
            {
                Time.timeScale = endTime;
                UserControl.Instance.SetAgresive(true);
            }
            else if (distance < 4f)
                Time.timeScale = 0.25f;
            else if (distance < 4.5f)
                Time.timeScale = 0.5f;
            else if (distance < 5f)
                creepAnimator.SetTrigger("Jump");
        }

        Time.timeScale = 1f;
        PlayerAttack.instance.anim.speed = 1;
        Debug.LogError("LionDead");
        creepAnimator.SetBool("Dead", true);
    }

    /// <summary>
    /// Stop is called only when the agent is on a NavMesh. The agent and the rigid collider are
    /// then disabled, and the method returns true.
    /// </summary>
    public override bool Destroy()
    {
        NavMeshAgent nm = GetComponent<NavMeshAgent>();
        if (gameObject.activeSelf && nm.enabled && nm.isOnNavMesh)
            nm.Stop();
        if (navMesh.isOnNavMesh)
            navMesh.Stop();
        navMesh.enabled = false;
        rigidCollider.enabled = false;
        return true;
    }
}
