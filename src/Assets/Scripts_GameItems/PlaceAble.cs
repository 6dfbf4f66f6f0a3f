namespace GameItems
{
    /// <summary>
    /// An item the player places in the world (or that is placed again from a save).
    /// </summary>
    public interface PlaceAble
    {
        void Place(bool isFromSave);
    }
}
