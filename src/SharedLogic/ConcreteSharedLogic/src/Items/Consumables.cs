/*
 * Usable GameItem carrying three integer values, Hunger, Thirst and Health. It declares IUsable
 * but adds no methods.
 */
using ExportLib;
using SharedLogic.ConcreteSharedLogic.src.Items;
using SharedLogic.SharedLogic.src.Core;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("CONSUMABLES")]
    public class Consumables : GameItem, IUsable
    {
        public int Hunger;

        public int Thirst;

        public int Health;
    }
}
