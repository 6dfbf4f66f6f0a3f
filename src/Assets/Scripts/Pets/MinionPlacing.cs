/*
 * Places a summoned pet near the player. TurnOn cancels item placing and any placement already in
 * progress, then spawns the pet from the pool with its AI switched off and no leader. It then
 * starts Placing, which looks each frame for a NavMesh point just behind the player. Once a point
 * is accepted, Placing switches the AI on with the player as leader and marks the spot with an
 * arrow. TurnOff stops the routine and returns the pet to the pool.
 */
using UnityEngine;
using System.Collections;
using GALMEZA.Patterns;


public class MinionPlacing : Singleton<MinionPlacing> {
    private const float MaxLegth = 10;
    public static bool isPlacing;
    GameObject minion;
    Coroutine placingRoutine;
	public GameObject friendlyArrow;

	public void TurnOn (GameObject prefab)
	{
        if (PlacingItemSystem.Instance)
            PlacingItemSystem.Instance.TurnOff(true);
        isPlacing = true;

        if (placingRoutine != null)
            StopCoroutine(placingRoutine);
        if (minion)
			SmartPool.Instance.Despawn(minion);

		minion = SmartPool.Instance.Spawn(prefab);
		minion.GetComponent<AI.SmartAI>().leader = null;
		minion.GetComponent<AI.SmartAI>().SetActiveCreep(false);
		placingRoutine = StartCoroutine(Placing(minion.transform));
	}

    IEnumerator Placing(Transform tr)
    {
        GoogleAnalyticsService.SendEvent("Interface", "petPanel summon " + minion.name, "Pets", 1);

        while (minion)
        {
            yield return null;


            // The candidate lies within 2 units of a point 3 units behind the player;
            // SamplePosition then snaps it to the nearest NavMesh point within 45 units.
            Vector3 randomPointNew = PlayerStats.instance.transform.position + (UnityEngine.Random.insideUnitSphere * 2) - PlayerStats.instance.transform.forward * 3;

            NavMeshHit hitSpawn;
            if (NavMesh.SamplePosition(randomPointNew, out hitSpawn, 45, NavMesh.AllAreas))
            {
                // Points at or below a height of 10 are rejected, and the loop tries again next
                // frame.
                if (hitSpawn.position.y > MaxLegth)
                {
                    tr.position = hitSpawn.position;
                    tr.localScale = Vector3.one;

                    var minionScr = minion.GetComponent<AI.SmartAI>();
                    randomPointNew = PlayerStats.instance.transform.position + ((PlayerStats.instance.transform.forward * 15) + Vector3.up * 2);

                    minionScr.SetActiveCreep(true);
                    minionScr.isCanAttack = true;
                    minionScr.spawnSpot = null;
                    minionScr.leader = PlayerStats.instance.transform;
                    RaycastHit pointPosHit;

                    // The ray is cast down from 10 units above the pet for up to 20 units to put
                    // the arrow on the ground. With no hit, the arrow goes at the pet's position,
                    // and either way it is destroyed after 15 seconds.
                    if (Physics.Raycast(new Ray(tr.transform.position + tr.transform.up * MaxLegth, -tr.transform.up), out pointPosHit, 20))
                    {
                        var fa = Instantiate(friendlyArrow, tr, false) as GameObject;
                        fa.transform.SetParent(tr);
                        fa.transform.position = pointPosHit.point;
                        Destroy(fa, 15);
                    }
                    else
                    {
                        var fa = Instantiate(friendlyArrow, tr, false) as GameObject;
                        fa.transform.SetParent(tr);
                        fa.transform.position = tr.position;
                        Destroy(fa, 15);
                    }
                    break;

                }
            }

        }



	}

	public void TurnOff ()
    {
		if (placingRoutine != null)
			StopCoroutine(placingRoutine);
		placingRoutine = null;
		if (minion)
			SmartPool.Instance.Despawn(minion);
		minion = null;
		isPlacing = false;
	}
}
