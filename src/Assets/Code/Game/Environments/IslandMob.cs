/*
 * Keeps an island mob's kind and health. The kind (MobsDef) comes from the island map's config
 * through SetState, or is resolved from the serialized id the first time it is needed. Each hit
 * lowers health and is reported through DamageShower. At zero the mob is marked dead, any
 * IDieController plays the death, and the mob leaves experience and a lootable body. A hit the mob
 * survives turns a damage-dealing humanoid against the player. While enabled, the mob is listed in
 * AbstractMobs.
 */
using ConcreteSharedLogic.Modules;
using ConcreteSharedLogic.src;
using ConcreteSharedLogic.src.Items;
using Core.Character;
using Core.Character.AI;
using Core.Interactions.Concrete;
using IslandGeneration;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SimpleUI;
using UnityEngine;

namespace Core.Environments
{
    // A mob of an island: its kind (a MobsDef) gives its health and the damage it deals.
    public class IslandMob : AbstractMob, IDamageable, IIslandObject
    {
        /// <summary>
        /// The kind's id, kept serialized so a mob placed in a scene can resolve its kind later; it
        /// is overwritten whenever a kind is set.
        /// </summary>
        [SerializeField] private string _mobId;
        [SerializeField] private Transform _rangedAimPoint;

        /// <summary>
        /// Null until SetMobDef runs, either from SetState or lazily from GetMobDef.
        /// </summary>
        private MobsDef _mobDef;
        private float _health;
        private bool _isDead;

        public float DamageOfMob
        {
            get { return GetMobDef().DMG; }
        }

        public float AttackSpeedOfMob
        {
            get { return GetMobDef().AttackSpd; }
        }

        public bool IsDead
        {
            get { return _isDead; }
        }

        /// <summary>
        /// Resets health to the kind's full HP and clears death, so calling it again on a dead mob
        /// brings it back at full health.
        /// </summary>
        protected void SetMobDef(MobsDef mobDef)
        {
            _mobDef = mobDef;
            _mobId = mobDef.Id;
            _health = mobDef.HP;
            _isDead = false;
        }

        // Spawned by the island's map: its kind is the map entry's config.
        public void SetState(IslandObjectConfig data, IslandObject objectInfo)
        {
            SetMobDef(Definitions.GetIIslandSpawnable(data.ConfigID) as MobsDef);
        }

        /// <summary>
        /// The first call resolves the kind from _mobId, and that also sets health to full, which
        /// is why GetHealth calls it before reading _health.
        /// </summary>
        private MobsDef GetMobDef()
        {
            if (_mobDef == null)
            {
                SetMobDef(Definitions.GetIIslandSpawnable(_mobId) as MobsDef);
            }

            return _mobDef;
        }

        private void OnEnable()
        {
            AbstractMobs.Add(this);
        }

        private void OnDisable()
        {
            AbstractMobs.Remove(this);
        }

        public void Damage(float value, GameObject sender)
        {
            if (!CanBeDamaged())
            {
                return;
            }

            var mobDef = GetMobDef();
            // Health is clamped at zero: a mob at 30 health hit for 50 ends at 0, not -20.
            _health = System.Math.Max(0f, _health - value);
            DamageShower.Notify(GameLocalization.Localize(mobDef.GetNameKey()), _health, mobDef.HP, value,
                IsAgressive() ? EnemyType.Aggressive : EnemyType.Neutral);

            // Dying sets _isDead before Die runs, so CanBeDamaged refuses further hits, and the
            // method returns before the aggression step.
            if (_health <= 0f)
            {
                _isDead = true;
                var dieController = GetComponent<IDieController>();
                if (dieController != null)
                {
                    dieController.Die();
                }
                LeaveDrop(mobDef);
                return;
            }

            var humanoidInput = GetComponent<HumanoidInput>();
            // Only a kind with damage above zero turns on the player; a hit on a harmless kind
            // leaves it passive.
            if (humanoidInput != null && mobDef.DMG > 0)
            {
                humanoidInput.SetAgression(true);
            }
        }

        // The kill's experience, and its drop in a storage of the kind's slots that the body holds, opened as a chest is.
        private void LeaveDrop(MobsDef mobDef)
        {
            // The BoxInteraction is added to this same object, so the body itself becomes the
            // chest. Its storage is sized by the kind's Slots and holds every item of each drop
            // table in DropId.
            var core = UnitySharedLogic.Instance.SharedLogic;
            core.Get<ExperienceModule>().AddExp(mobDef.exp);
            var storages = core.Get<StoragesModule>();
            var body = gameObject.AddComponent<BoxInteraction>();
            body.FurnitureType = FurnitureType.box;
            body._boxNameKey = mobDef.GetNameKey();
            body.Id = storages.RegisterStorage(mobDef.Slots);
            foreach (var dropId in mobDef.DropId)
            {
                foreach (var item in core.Get<DropModule>().GetDrop(dropId).Items)
                {
                    storages.GetById(body.Id).Add(item.ID, item.Count, 0, item.DurabilityMult);
                }
            }
        }

        // A blow to a mob that has not turned on the player yet lands as a critical one.
        public bool CanBeCritical()
        {
            // With no HumanoidInput this is true, so non-humanoid mobs take critical hits on every
            // blow.
            var humanoidInput = GetComponent<HumanoidInput>();
            return humanoidInput == null || !humanoidInput.IsAgressive;
        }

        public override bool IsHuman()
        {
            return GetComponent<HumanoidInput>() != null;
        }

        public override bool IsAgressive()
        {
            // Aggression here comes from the kind's damage, not from whether a HumanoidInput has
            // currently turned on the player.
            return GetMobDef().DMG > 0;
        }

        public override bool CanBeDamaged()
        {
            return !_isDead;
        }

        public override Transform GetRangedAimPoint()
        {
            // Falls back to the mob's own transform when no aim point is set.
            return _rangedAimPoint != null ? _rangedAimPoint : transform;
        }

        public override string GetMobID()
        {
            return _mobId;
        }

        public override float GetHealth()
        {
            GetMobDef();
            return _health;
        }
    }
}
