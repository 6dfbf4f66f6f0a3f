/*
 * A serializable base unit whose Generate does nothing unless a subclass overrides it.
 */
using UnityEngine;

namespace IslandGeneration
{
    [System.Serializable]
    public class ChainUnit
    {
        public virtual void Generate()
        {
        }
    }
}
