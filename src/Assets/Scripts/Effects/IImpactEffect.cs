/*
 * Plays an impact effect at a world position and rotation.
 */
using UnityEngine;

namespace Effects
{
    public interface IImpactEffect
    {
        void Impact(Vector3 pos, Vector3 rot);
    }
}
