/*
 * Row from the BaseContainerDrop page that carries a DropId, an array of slot strings and a float
 * Weight.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("BaseContainerDrop")]
    public class RootDiceDef
    {
        public string DropId;
        public string[] Slots;
        public float Weight;
    }
}
