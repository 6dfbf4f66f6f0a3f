namespace GameItems
{
    /// <summary>
    /// The older game's items by name; the number is the item's id in the item database.
    /// </summary>
    public enum AllItems
    {
        Plant = 1,
        MakeshiftWoodenArrows = 22
    }
}
