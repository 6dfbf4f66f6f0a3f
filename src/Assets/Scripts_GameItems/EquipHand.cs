namespace GameItems
{
    /// <summary>
    /// The hand an equipped item is held in.
    /// </summary>
    public enum EquipHand
    {
        Left,
        Right
    }
}
