namespace GameItems
{
    /// <summary>
    /// An item of the older game's item database: what it is, how it is used and equipped, and how many there are.
    /// </summary>
    public class ItemData
    {
        public int id { get; set; }
        public string name { get; set; }
        public AllItems _typeItem { get; set; }
        public ItemTypes itemType { get; set; }
        public EquipHand hand { get; set; }
        public EquipReference equip { get; set; }
        public DamageType damageType { get; set; }
        public WeaponType attackType { get; set; }
        public float attackRange { get; set; }
        public float aimRadius { get; set; }
        public int damageScores { get; set; }
        public float eatScores { get; set; }
        public float healthScores { get; set; }
        public float waterScores { get; set; }
        public int stackCount { get; set; }
        public int durability { get; set; }
        public int count { get; set; }
        public float craftTime { get; set; }

        public bool CompareItemType(ItemTypes type)
        {
            return type == ItemTypes.All || itemType == type;
        }
    }
}
