/*
 * Mob definition row from the MOBS page that combines Localizable with IIslandSpawnable.
 */
using ExportLib;
using ConcreteSharedLogic.src.Items;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("MOBS")]
    public class MobsDef : Localizable, IIslandSpawnable
    {
        public float HP;
        public float DMG;
        public float AttackSpd;
        public float MoveSpeedKoeff;
        public float WalkSpeedKoeff;
        public int exp;
        public string[] DropId;
        public string PrefabName;
        public int Slots;

        /// <summary>
        /// Id is not declared in this class, so it comes from Localizable. Unlike chests, this
        /// type's DropId is an array of strings.
        /// </summary>
        public string GetId()
        {
            return Id;
        }

        public string GetPrefabName()
        {
            return PrefabName;
        }
    }
}
