/*
 * An impact receiver that spawns its configured effect type through EffectsManager at the hit
 * point, shifted by a fixed world-space offset.
 */
using UnityEngine;

namespace Effects
{
    public class ImpactEffect : MonoBehaviour, IImpactEffect
    {
        [SerializeField] private EffectType _type;
        [SerializeField] private Vector3 _effectOffset = new Vector3(0, 0, 0);

        public void Impact(Vector3 pos, Vector3 rot)
        {
            EffectsManager.Instance.Generate(_type, pos + _effectOffset, rot);
        }
    }
}
