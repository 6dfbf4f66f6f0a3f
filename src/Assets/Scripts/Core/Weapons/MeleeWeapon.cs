/*
 * Melee tool that sphere-casts from the owner's aim transform along its forward direction and acts
 * on the first suitable result. Attack damages the first IDamageable that can be damaged and is
 * not the wielder, applying a crit gain when the target allows crits. Use extracts from the first
 * IExtractable. Both raise the base events so a player's equipment is charged, and both trigger
 * impact effects and sounds on the object hit. Mob owners also set a movement state input and
 * cache their Death animator layer on enable.
 */
using Core.Audio;
using Core.Character;
using Core.Environments;
using Core.Interactions.Concrete;
using DarkTonic.MasterAudio;
using Effects;
using UnityEngine;

namespace Core.Weapons
{
    public class MeleeWeapon : AbstractTool
    {
        [SerializeField] private AttackStats _stats;
        
        [SerializeField] private GameObject _impactParticles;
        
        /// <summary>
        /// Shared buffer for the non-allocating casts: at most 75 hits are reported, and only the
        /// first count entries are valid.
        /// </summary>
        private RaycastHit[] _hits = new RaycastHit[75];

        [SerializeField] private float _particlesLifeTime = 5;

        [SerializeField] private float _state = 1;

        [SerializeField] private float _damageGain = 3;
        
        int _deathLayer;
        
        public override void OnEnable()
        {
            base.OnEnable();
            // The base OnEnable must run first because it finds _charMover and _anim; if its
            // lookups failed, both are null here.
            if (!IsPlayer)
            {
                _charMover.SetStateInput(_state);
                // For player owners _deathLayer stays 0, so Attack checks layer 0 for the Death
                // tag.
                _deathLayer = _anim.GetLayerIndex("Death");
            }
        }

        public override void Use()
        {
            base.Use();
            Ray ray = new Ray(_headTrans.position, _headTrans.forward);

            // Triggers are included, so trigger colliders on extractables are found too.
            int count = Physics.SphereCastNonAlloc(ray, _stats.AttackWidth, _hits, _stats.AttackLength, _stats.AttackLayer, QueryTriggerInteraction.Collide);
            Extract(count);
        }
        
        public override void Attack()
        {
            Ray ray = new Ray(_headTrans.position, _headTrans.forward);

            int count = Physics.SphereCastNonAlloc(ray, _stats.AttackWidth, _hits, _stats.AttackLength, _stats.AttackLayer, QueryTriggerInteraction.Collide);

            // An owner that is in, or transitioning into, a Death-tagged state deals no damage.
            bool isDying = _anim.GetCurrentAnimatorStateInfo(_deathLayer).IsTag("Death");
            bool isWillDie = _anim.GetNextAnimatorStateInfo(_deathLayer).IsTag("Death");
            
            if (isDying || isWillDie)
            {
                return;
            }
            
            // A non-positive OverridedDamage, such as the default -1, falls back to the
            // AttackStats damage.
            Hit(count, OverridedDamage > 0 ? OverridedDamage : _stats.Damage, _anim.gameObject);
        }

        private void Hit(int count, float damage, GameObject damager)
        {
            // Only one target is hit per swing: the loop breaks after the first entry that passes
            // every check.
            for (int i = 0; i < count; i++)
            {
                IDamageable target = _hits[i].transform.GetComponent<IDamageable>();
                
                if (target == null)
                {
                    continue;
                }

                if (!target.CanBeDamaged())
                {
                    continue;
                }
                
                // The cast starts at the owner's own head, so it can hit the owner's colliders;
                // this check skips the wielder.
                var damageableDamager = damager.GetComponent<IDamageable>();
                if (damageableDamager == target)
                {
                    continue;
                }
                
                if (target.CanBeCritical())
                {
                    // Crit example: 10 damage with OverridedGain -1 and _damageGain 3 deals 30,
                    // while a player gain of 1.5 deals 15.
                    damage *= OverridedGain > 0? OverridedGain : _damageGain;
                }
                
                target.Damage(damage, damager);
                // Raising OnAttack lets the base forward the hit to EquipmentModule for player
                // tools.
                OnAttack.Invoke(_hits[i].transform.gameObject, damage);
                ImpactEffect(_hits[i]);
                ImpactSound(_hits[i], SoundType.Hited);
                
                MasterAudio.PlaySound3DAtTransform("Hit_Universal", transform);
                
                break;
            }
        }
        
        private void Extract(int count)
        {
            for (int i = 0; i < count; i++)
            {
                IExtractable target = _hits[i].transform.GetComponent<IExtractable>();
                
                if (target == null)
                {
                    continue;
                }
                
                var chop = _hits[i].transform.GetComponent<ChopInteraction>();
                
                // Chop targets only yield resources while their chop interaction reports chopping;
                // otherwise the loop moves on to the next hit.
                if (chop != null)
                {
                    if (!chop.IsChopping())
                    {
                        Debug.Log("stoped choping - no extract");
                        continue;
                    }
                }
                
                OnUse.Invoke(_hits[i].transform.gameObject);
                target.Extract();
                ImpactEffect(_hits[i]);
                ImpactSound(_hits[i], SoundType.Extract);
                
                break;
            }
        }
        
        private void SpawnImpact(Vector3 pos, Vector3 rot)
        {
            var impactGo = Instantiate(_impactParticles);
            impactGo.transform.position = pos;
            // Points the particle object's up axis along the given vector.
            impactGo.transform.up = rot;
            Destroy(impactGo, _particlesLifeTime);
        }

        private void ImpactEffect(RaycastHit hit)
        {
            var effect = hit.transform.GetComponent<IImpactEffect>();
            if (effect != null)
            {
                effect.Impact(hit.point, hit.normal);
            }
        }

        private void ImpactSound(RaycastHit hit, SoundType soundType)
        {
            var impactSound = hit.transform.GetComponent<IImpactSound>();
            if (impactSound != null)
            {
                impactSound.PlaySingle(soundType);
            }
        }
    }
}
