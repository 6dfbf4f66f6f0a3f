/*
 * Armor item: a GameItem with an equip type and armor, durability and move speed values.
 */
using ExportLib;
using SharedLogic.ConcreteSharedLogic.src.Modules;

namespace ConcreteSharedLogic.src.Items
{
    [GooglePageRef("ARMOR")]
    public class ArmorDef : GameItem, IDurabityble
    {
        public EquipType Type;

        public int Armor;
        public int Durability;
        public int MoveSpeed;

        /// <summary>
        /// Satisfies IDurabityble by returning the Durability field as is.
        /// </summary>
        public int GetDurability()
        {
            return Durability;
        }
    }
}
