using GameItems;
using UnityEngine;

namespace GALMEZA.Interfaces.Survival
{
    /// <summary>
    /// A world object the player hits (a tree, a rock, an animal): it takes damage, less from a hit not meant for its kind.
    /// </summary>
    public interface IEnviromentObject
    {
        bool IsHitable { get; }
        void GetDamage(float damage, DamageType damageType, Transform sender, Vector3 hitPoint, Collider hitCollider);
    }
}
