/*
 * Something that takes damage, along with the object that caused it.
 */
using UnityEngine;

namespace Core.Stats
{
    public interface IStatsable
    {
        void ProceedDamage(float value, GameObject sender);
    }
}
