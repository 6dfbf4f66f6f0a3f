/*
 * Definition row from the ISLANDCHESTS page. It implements IIslandSpawnable through its own Id and
 * PrefabName fields, so chests can be used wherever other spawnable definitions are.
 */
using ExportLib;

namespace SharedLogic.ConcreteSharedLogic.src.Items
{
    [GooglePageRef("ISLANDCHESTS")]
    public class IslandChests : IIslandSpawnable
    {
        public string Id;
        public string DropTableID;
        public string PrefabName;
        public float InteractionTime;
        public VisualEffects VFX;
        public int Slots;
        [DefaultIfEmpty(false)] public bool DropToMailStorage;
        [DefaultIfEmpty(false)] public bool IsSingleUse;

        public string GetId()
        {
            return Id;
        }

        public string GetPrefabName()
        {
            return PrefabName;
        }

        /// <summary>
        /// Members take the implicit values 0 to 3 in declaration order, so reordering them changes
        /// the number behind each name.
        /// </summary>
        public enum VisualEffects
        {
            Norarity,
            Uncommon,
            Rare,
            Mythical
        }
    }
}
