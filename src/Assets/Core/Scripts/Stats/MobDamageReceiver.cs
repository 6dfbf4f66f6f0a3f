/*
 * DamageReceiver variant that drops hits whose sender carries the configured _ignoredTag before
 * the base damage handling runs.
 */
using UnityEngine;

namespace Core.Stats
{
    public class MobDamageReceiver : DamageReceiver
    {
        [SerializeField]
        private string _ignoredTag;
        
        public override void Damage(float value, GameObject sender)
        {
            if (sender.CompareTag(_ignoredTag))
                return;

            base.Damage(value, sender);
        }

    }
}
