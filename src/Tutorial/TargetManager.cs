/*
 * Returns the first listed target with the given object name, skipping null or destroyed entries,
 * or null when none matches.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
    public class TargetManager : MonoBehaviour
    {
        [SerializeField]
        private List<Transform> _targets = new List<Transform>();

        public Transform GetTargetObj(string targetName)
        {
            return _targets.Find(t => t != null && t.name == targetName);
        }
    }
}
