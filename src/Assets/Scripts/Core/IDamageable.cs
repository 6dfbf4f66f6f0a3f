/*
 * Takes damage with its sender and reports whether damage or criticals apply.
 */
using UnityEngine;

namespace Core
{
    public interface IDamageable
    {
        void Damage(float value, GameObject sender);

        bool CanBeDamaged();

        bool CanBeCritical();
    }
}
