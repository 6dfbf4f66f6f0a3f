/*
 * Extends GameItem with furniture data: a FurnitureType, a floor, a slot count and a burning
 * speed.
 */
using ConcreteSharedLogic.src.Items;
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("FURNITURES")]
    public class FurnituresItems : GameItem
    {
        public FurnitureType Type;

        public int Floor;

        public int Slots;

        public float BurningSpeed;
    }
}
