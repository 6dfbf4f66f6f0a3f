namespace GameItems
{
    /// <summary>
    /// The older game's items by name (the name of the item's prefab under Items/ and of its icon);
    /// the number is the item's id in the item database.
    /// </summary>
    public enum AllItems
    {
        Plant = 1,
        Fish = 11,
        CookedFish = 12,
        FishingRod = 15,
        FishingHook = 16,
        MakeshiftWoodenArrows = 22,
        WoodenChest = 31,
        WoodenFloor = 32,
        CookingPot = 33
    }
}
