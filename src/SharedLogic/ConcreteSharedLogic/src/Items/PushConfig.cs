/*
 * Row from the PUSH page that pairs a string Id with a long Offset.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("PUSH")]
    public class PushConfig
    {
        public string Id;
        public long Offset;
    }
}
