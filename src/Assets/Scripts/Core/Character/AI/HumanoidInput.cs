using System.Collections.Generic;
using Core.Environments;
using Pathfinding;
using UnityEngine;

namespace Core.Character.AI
{
    // The mind of a humanoid mob: whether it is set on the player. Every live humanoid mob is listed. Set on the
    // player, it heads for them and, within reach, strikes them with its kind's damage at its attack speed.
    public class HumanoidInput : MonoBehaviour
    {
        public static readonly List<HumanoidInput> HumanoidEnemyList = new List<HumanoidInput>();

        [SerializeField] private bool _isAgressive;
        [SerializeField] private float _attackDistance = 1.5f;

        private float _nextAttackTime;

        public bool IsAgressive
        {
            get { return _isAgressive; }
        }

        public void SetAgression(bool isAgressive)
        {
            _isAgressive = isAgressive;
        }

        private void OnEnable()
        {
            HumanoidEnemyList.Add(this);
        }

        private void OnDisable()
        {
            HumanoidEnemyList.Remove(this);
        }

        private void Update()
        {
            var player = GameObject.FindWithTag("Player");
            var mob = GetComponent<IslandMob>();
            if (!_isAgressive || player == null || mob == null || mob.IsDead)
            {
                return;
            }

            var destination = GetComponent<AIDestinationSetter>();
            if (destination != null)
            {
                destination.target = player.transform;
            }

            var target = player.GetComponent<IDamageable>();
            if (target == null || Vector3.Distance(transform.position, player.transform.position) > _attackDistance
                || Time.time < _nextAttackTime)
            {
                return;
            }

            _nextAttackTime = Time.time + 1f / System.Math.Max(mob.AttackSpeedOfMob, 0.1f);
            if (target.CanBeDamaged())
            {
                target.Damage(mob.DamageOfMob, gameObject);
            }
        }
    }
}
