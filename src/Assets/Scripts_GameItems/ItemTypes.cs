namespace GameItems
{
    /// <summary>
    /// The inventory's item categories (its filter tabs); All shows every item.
    /// </summary>
    public enum ItemTypes
    {
        All,
        Weapon
    }
}
