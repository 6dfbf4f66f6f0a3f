/*
 * Hitscan ranged tool with auto-aim. Each frame, Update picks the nearest mob that can be damaged
 * and whose aim point lies inside the auto-aim cone and range. It shows that mob's name, health
 * fraction and type in the damage panel, then raycasts from the camera to test line of sight, and
 * the result drives the HUD aiming indicator. Attack plays the muzzle effect, then either damages
 * the locked target or, without a valid target, only reports an attack to EquipmentModule. Range
 * comes from OverridedRange, which the base sets from the equipped weapon for players.
 */
using System.Collections.Generic;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Core.Audio;
using Core.Character;
using Core.Character.FirstPersonHands;
using Core.Environments;
using Effects;
using GALMEZA;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UI.PlayerControls;
using UnityEngine;

namespace Core.Weapons
{
    public class RangedWeapon : AbstractTool
    {
        [SerializeField] private LayerMask _aimLayers;
        
        [SerializeField] private GameObject _effectParent;
        
        private FirstPersonControl _playerFirstPersonControl;
        
        private EquipmentModule _equipModule;
        
        private Transform _closestTarget;

        private RaycastHit _hit;

        private bool _canHit;
        /// <summary>
        /// Auto-aim cone in degrees, passed to InFOV. It is not serialized, so it stays 10 unless
        /// changed in code.
        /// </summary>
        private float _autoAimAngle = 10;

        public override void OnEnable()
        {
            base.OnEnable();
            var player = GameObject.FindGameObjectWithTag("Player");
            
            _equipModule = UnitySharedLogic.Instance.SharedLogic.Get<EquipmentModule>();
            
            _playerFirstPersonControl = player.GetComponent<FirstPersonControl>();
            // The muzzle effect starts hidden until the first shot.
            DisableEffect();
        }

        public bool CanHit => _canHit;

        private void Update()
        {
            _closestTarget = GetClosestPossibleTarget();
            // Reset every frame, so a lost target or a blocked line of sight disables hits at
            // once.
            _canHit = false;

            if (_closestTarget != null)
            {
                var mob = _closestTarget.GetComponentInParent<AbstractMob>();

                var mobID = mob.GetMobID();
                
                // Its HP and DMG values feed the damage panel below.
                var mobDef = Definitions.GetIIslandSpawnable(mobID) as MobsDef;
                
                var camPos = _playerFirstPersonControl.CameraParent.position;
                var targetTrans = mob.GetRangedAimPoint();
                // Aims from the camera parent at the mob's ranged aim point, the same point used
                // during selection.
                var dir = targetTrans.transform.position - _playerFirstPersonControl.CameraParent.position;
                
                if (Physics.Raycast(camPos, dir, out _hit, OverridedRange, _aimLayers, QueryTriggerInteraction.Ignore))
                {
                    // Health is shown as a fraction, so 30 of 120 HP gives 0.25; a mob with
                    // positive DMG is shown as aggressive.
                    DamageShower.ShowPanel(
                        GameLocalization.Localize(mobDef.GetNameKey()), 
                        mob.GetHealth() / mobDef.HP, 
                        mobDef.DMG > 0 ? EnemyType.Aggressive : EnemyType.Neutral);
                    
                    // Line of sight counts only if the first collider hit shares the mob's object
                    // name, so any blocker in between, or a child collider with a different name,
                    // leaves _canHit false.
                    _canHit = _hit.transform.name == mob.name;
                }
            }
            
            // Runs every frame, including when no target was found, so the indicator receives a
            // null target and false.
            SimpleUI.SimpleUI.Instance.Get<HUDView>().AimingIndicators.SetRangedWeaponTarget(_closestTarget, _canHit);
        }

        private Transform GetClosestPossibleTarget()
        {
            var interactablesInRange = AbstractMob.AbstractMobs;
            Transform granted = null;

            granted = CheckPossibleTargetArray(interactablesInRange);
    
            return granted;
        }

        /// <summary>
        /// A linear scan keeping the closest valid aim point. Distances equal to the current
        /// minimum also replace it, so the later of two equally close mobs wins.
        /// </summary>
        private Transform CheckPossibleTargetArray(List<AbstractMob> possibleTargets)
        {
            float minDist = Mathf.Infinity; 
        
            Transform granted = null;
            
            foreach (var target in possibleTargets)
            {
                // Destroyed mobs still in the static list compare equal to null under Unity's
                // overloaded check and are skipped.
                if (target == null)
                {
                    continue;
                }

                var targetTransform = target.GetRangedAimPoint();
                
                if (!CheckIsPossibleToAim(targetTransform))
                {
                    continue;
                }
                
                if (!target.CanBeDamaged())
                {
                    continue;
                }
                    
                var dist = Vector3.Distance(targetTransform.position, _playerFirstPersonControl.CameraParent.position);
                
                if (dist > minDist)
                {
                    continue;
                }
                
                minDist = dist;
                granted = targetTransform;
            }

            return granted;
        }

        private bool CheckIsPossibleToAim(Transform targetTrans)
        {
            // The angle test runs first, then a strict range test, so a mob exactly at
            // OverridedRange is rejected.
            if (!InFOV.IsInFOVInAngles(_playerFirstPersonControl.CameraParent, targetTrans, _autoAimAngle))
            {
                return false;
            }
            
            return Vector3.Distance(targetTrans.position, _playerFirstPersonControl.CameraParent.position) < OverridedRange;
        }

        public override void Attack()
        {
            DoEffect();
            
            // A shot with no target, or a blocked one, still charges the equipment module once.
            if (_closestTarget == null || !_canHit)
            {
                _equipModule.ProccedAttack();
                return;
            }
            
            // On a hit, charging happens through OnAttack, which the base forwards to
            // EquipmentModule for player tools.
            Hit(_closestTarget, OverridedDamage, gameObject);
        }

        private void DoEffect()
        {
            ParticleSystem[] particles = _effectParent.GetComponentsInChildren<ParticleSystem>();
            
            _effectParent.SetActive(true);
            
            foreach (var particle in particles)
            {
                particle.Play();
            }
            
            DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransform("Hit_firearm", transform);
            
            // Hides the effect one second later via a name-based Invoke, so renaming DisableEffect
            // breaks this call.
            Invoke("DisableEffect", 1);
        }

        private void DisableEffect()
        {
            _effectParent.SetActive(false);
        }

        /// <summary>
        /// Damage goes to the IDamageable on the aim point or its parents. A target without one,
        /// one that cannot be damaged, or the shooter itself ends the shot with no effect.
        /// </summary>
        private void Hit(Transform target, float damage, GameObject damager)
        {
            IDamageable damageable = target.GetComponentInParent<IDamageable>();

            if (damageable == null)
            {
                return;
            }

            if (!damageable.CanBeDamaged())
            {
                return;
            }
                
            var damageableDamager = damager.GetComponent<IDamageable>();

            if (damageableDamager == damageable)
            {
                return;
            }

            // Effects and sound play before damage is applied, so they still run on the killing
            // hit.
            ImpactEffect(target);
            ImpactSound(target, SoundType.Hited);
            
            damageable.Damage(damage, damager);
            OnAttack.Invoke(target.gameObject, damage);
        }
        
        private void ImpactEffect(Transform targetTrans)
        {
            var effect = targetTrans.GetComponent<IImpactEffect>();
            
            if (effect != null)
            {
                // Passes the target's Euler angles where MeleeWeapon passes a surface normal.
                effect.Impact(targetTrans.transform.position, targetTrans.transform.eulerAngles);
            }
        }

        private void ImpactSound(Transform targetTrans, SoundType soundType)
        {
            var impactSound = targetTrans.transform.GetComponent<IImpactSound>();
            
            if (impactSound != null)
            {
                impactSound.PlaySingle(soundType);
            }
        }
    }
}
