/*
 * Recalculates every BuildUnit below this object, working from the highest current stability to
 * the lowest.
 */
using System.Linq;
using UnityEngine;

namespace Core.Building
{
    public class Building : MonoBehaviour
    {
        [ContextMenu("CalcStab")]
        public void CalcStability()
        {
            BuildUnit[] stabs = transform.GetComponentsInChildren<BuildUnit>();
            // Sorting uses the values from before this pass.
            stabs = stabs.OrderByDescending(stab => stab.GetStability()).ToArray();
            for (int i = 0; i < stabs.Length; i++)
            {
                stabs[i].CalculateStability();
            }
        }
    }
}
