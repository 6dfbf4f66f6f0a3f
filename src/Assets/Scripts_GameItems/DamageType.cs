namespace GameItems
{
    /// <summary>
    /// What a hit damages: an item deals full damage to its own kind of target.
    /// </summary>
    public enum DamageType
    {
        Null,
        Animal,
        Tree,
        Rock
    }
}
