/*
 * Describes one drop entry. It names a block and an item, a count, a weight, and a pair of
 * durability multipliers.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("BaseResDrop")]
    public class BlockDiceDef
    {
        public string BlockId;

        public string Id;

        public int Count;

        public float Weight;

        /// <summary>
        /// Attributes give this multiplier and the next a 0 to 1 range and a default of 1.
        /// </summary>
        [Range(0, 1)]
        [DefaultIfEmpty(1)]
        public float DurabilityMinMult;

        [Range(0, 1)]
        [DefaultIfEmpty(1)]
        public float DurabilityMaxMult;
    }
}
