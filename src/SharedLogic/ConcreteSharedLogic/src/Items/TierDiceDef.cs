/*
 * Row from the BaseTierDrop page that weights a BlockId under a TierId with a float Weight.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("BaseTierDrop")]
    public class TierDiceDef
    {
        public string TierId;
        public string BlockId;
        public float Weight;
    }
}
