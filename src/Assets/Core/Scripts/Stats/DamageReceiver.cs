/*
 * Handles incoming damage for an object that carries an IStatsable. If an optional
 * SharedLogicPlayerStats reports death, the damage is skipped. Otherwise the damage UI is shown
 * through SimpleUI, and the amount and sender go to IStatsable.ProceedDamage. Both components are
 * looked up in Start, so Damage relies on Start having run. MobDamageReceiver overrides Damage to
 * filter senders before calling this one.
 */
using SimpleUI;
using UnityEngine;

namespace Core.Stats
{
    [RequireComponent(typeof(IStatsable))]
    public class DamageReceiver : MonoBehaviour, IDamageable
    {
        private IStatsable _playerStats;
        private SharedLogicPlayerStats _sharedLogicStats;
        private ShowDamageUI _showDamage;

        void Start()
        {
            _playerStats = GetComponent<IStatsable>();
            _sharedLogicStats = GetComponent<SharedLogicPlayerStats>();
        }

        public virtual void Damage(float value, GameObject sender)
        {
            // Eсли игрок мертв, то он не получает урон
            if (_sharedLogicStats != null && _sharedLogicStats.IsDied())
            {
                return;
            }

            // The UI is looked up on every hit. If none exists yet, it is created and shown;
            // otherwise the existing instance is shown again.
            _showDamage = SimpleUI.SimpleUI.Instance.Get<ShowDamageUI>();

            if (_showDamage == null)
            {
                SimpleUI.SimpleUI.Instance.Show<ShowDamageUI>();
            }
            else
            {
                _showDamage.Show();
            }

            _playerStats.ProceedDamage(value, sender);
        }

        public bool CanBeDamaged()
        {
            // True when no SharedLogicPlayerStats is present, so objects without one can be
            // damaged in every case.
            return _sharedLogicStats == null || !_sharedLogicStats.IsDied();
        }

        public bool CanBeCritical()
        {
            return false;
        }
    }
}
