namespace GameItems
{
    /// <summary>
    /// How an item attacks; Null for an item that is no weapon; a fishing rod casts instead of striking.
    /// </summary>
    public enum WeaponType
    {
        Null,
        FishingRod
    }
}
