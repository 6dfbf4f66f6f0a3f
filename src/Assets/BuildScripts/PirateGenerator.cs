/*
 * Turns this GameObject into a navigating character from the component context menu. Generate adds
 * a CharacterController and a NavMeshAgent and sets their shape and motion values. It then
 * attaches a fixed set of character, weapon, AI and effect components. Each run adds new
 * components and does not check for ones already present.
 */
using Core.Character;
using Core.Character.AI;
using Core.Environments;
using Core.Weapons;
using UnityEngine;
using UnityEngine.AI;

public class PirateGenerator : MonoBehaviour
{
	[ContextMenu("Generate")]
	public void Generate()
	{
		CharacterController cont = gameObject.AddComponent<CharacterController>();

		// Each component is disabled while its values are set and re-enabled only after all of
		// them are applied.
		cont.enabled = false;
		cont.slopeLimit = 45;
		cont.stepOffset = 0.3f;
		cont.skinWidth = 0.08f;
		cont.minMoveDistance = 0.001f;
		// With height 2 the capsule spans from center 1.08 minus 1 to center plus 1, so its bottom
		// sits 0.08 above the pivot, matching skinWidth.
		cont.center = new Vector3(0, 1.08f, 0);
		cont.radius = 0.6f;
		cont.height = 2f;
		cont.enabled = true;

		NavMeshAgent nav = gameObject.AddComponent<NavMeshAgent>();

		nav.enabled = false;
		nav.baseOffset = -0.125f;
		nav.speed = 2;
		nav.angularSpeed = 25;
		nav.acceleration = 8;
		nav.stoppingDistance = 0.05f;
		nav.autoBraking = true;
		nav.radius = 0.5f;
		nav.height = 2f;
		nav.avoidancePriority = 50;
		nav.enabled = true;

		gameObject.AddComponent<CharacterMover>();
		gameObject.AddComponent<CharacterStats>();
		gameObject.AddComponent<CharacterAttacker>();
		gameObject.AddComponent<HumanoidInput>();
		gameObject.AddComponent<WeaponChanger>();
		gameObject.AddComponent<DieController>();
		gameObject.AddComponent<EnemyWeapon>();
		gameObject.AddComponent<MoveStyleManager>();
		gameObject.AddComponent<IslandMob>();
		gameObject.AddComponent<Effects.ImpactEffect>();
	}
}
