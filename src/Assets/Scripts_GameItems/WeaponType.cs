namespace GameItems
{
    /// <summary>
    /// How an item attacks; Null for an item that is no weapon.
    /// </summary>
    public enum WeaponType
    {
        Null
    }
}
