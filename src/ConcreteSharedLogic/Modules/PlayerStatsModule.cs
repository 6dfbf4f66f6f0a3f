/*
 * Holds the player's hunger, thirst and health as SafeFloat values, each kept between 0 and 100 by
 * Clamp. The commands change a stat by a delta and push an event only on a real transition:
 * starved or dehydrated when the value first reaches zero, and a health event when health changes.
 * Damage goes through ApplyDamage, and armored hits first pass through EquipmentModule. Health at
 * zero is treated as dead: healing and damage then do nothing until Reset.
 */
using System;
using SharedLogic;
using SharedLogic.ConcreteSharedLogic.src.Modules;
using SharedLogic.Core;

namespace ConcreteSharedLogic.Modules
{
    public class PlayerStatsModule : ModuleBase<PlayerStats>
    {
        /// <summary>
        /// All three stats share the range 0 to these maxima; Clamp enforces it on every write path
        /// except the default state.
        /// </summary>
        public const float MaxHunger = 100f;
        public const float MaxThirst = 100f;
        public const float MaxHealth = 100f;

        public PlayerStatsModule(SharedLogicCore sharedLogic) : base(sharedLogic)
        {
        }

        public float GetHunger()
        {
            return State.Hunger.Value;
        }

        public float GetThirst()
        {
            return State.Thirst.Value;
        }

        public float GetHealth()
        {
            return State.Health.Value;
        }

        public bool IsStarved()
        {
            return State.Hunger.Value <= 0;
        }

        public bool IsDehydrated()
        {
            return State.Thirst.Value <= 0;
        }

        [SharedLogicCommand]
        public void AddHunger(float value)
        {
            var wasStarved = IsStarved();
            State.Hunger.Value = Clamp(State.Hunger.Value + value, MaxHunger);
            // The event fires only on the crossing: 5 plus -10 clamps to 0 and fires, and a
            // further drop while at 0 fires nothing.
            if (!wasStarved && IsStarved())
            {
                SharedLogic.EventManager.PushEvent(new PlayerStatsStarvedEvent());
            }
        }

        [SharedLogicCommand]
        public void AddThirst(float value)
        {
            var wasDehydrated = IsDehydrated();
            State.Thirst.Value = Clamp(State.Thirst.Value + value, MaxThirst);
            if (!wasDehydrated && IsDehydrated())
            {
                SharedLogic.EventManager.PushEvent(new PlayerStatsDehydratedEvent());
            }
        }

        [SharedLogicCommand]
        internal void AddHealth(float value)
        {
            // A zero change, or a player whose health is already 0, leaves health alone; only
            // Reset brings a dead player back.
            if (value == 0 || State.Health.Value <= 0)
            {
                return;
            }

            SetHealth(State.Health.Value + value);
        }

        // A blow: the armor takes its part first. Returns true when the blow kills.
        [SharedLogicCommand]
        public bool ProceedDamage(float value)
        {
            // Only the value ProceedArmorDamage returns reaches health.
            return ApplyDamage(SharedLogic.Get<EquipmentModule>().ProceedArmorDamage(value));
        }

        // Damage that no armor stops (hunger, thirst). Returns true when it kills.
        [SharedLogicCommand]
        public bool ProceedCrystalDamage(float value)
        {
            return ApplyDamage(value);
        }

        [SharedLogicCommand]
        public void Reset()
        {
            State.Hunger.Value = MaxHunger;
            State.Thirst.Value = MaxThirst;
            // Health goes through SetHealth so its event is pushed; hunger and thirst are set
            // directly and push no event.
            SetHealth(MaxHealth);
        }

        private bool ApplyDamage(float value)
        {
            // Damage to a dead player returns false, so a kill is reported only once.
            if (value == 0 || State.Health.Value <= 0)
            {
                return false;
            }

            SetHealth(State.Health.Value - value);
            // Health 30 and damage 50 give SetHealth(-20), which clamps to 0 and returns true.
            return State.Health.Value <= 0;
        }

        private void SetHealth(float value)
        {
            var health = Clamp(value, MaxHealth);
            // An unchanged value pushes no event, for example healing at full health.
            if (health == State.Health.Value)
            {
                return;
            }

            State.Health.Value = health;
            SharedLogic.EventManager.PushEvent(new PlayerStatsHealthChangedEvent());
        }

        private static float Clamp(float value, float max)
        {
            return Math.Max(0f, Math.Min(max, value));
        }

        protected override void MakeDefaultStateProtected()
        {
            // Each SafeFloat is created empty and given its starting maximum just below.
            State = new PlayerStats
            {
                Hunger = new SafeFloat(),
                Thirst = new SafeFloat(),
                Health = new SafeFloat()
            };
            State.Hunger.Value = MaxHunger;
            State.Thirst.Value = MaxThirst;
            State.Health.Value = MaxHealth;
        }
    }
}
