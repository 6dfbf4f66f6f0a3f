namespace GameItems
{
    /// <summary>
    /// The place on the player an equipped item takes.
    /// </summary>
    public enum EquipReference
    {
        Weapon
    }
}
