/*
 * A GameItem with one extra value, Capacity, and no logic.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("Bags")]
    public class BagDef : GameItem
    {
        public int Capacity;
    }
}
