namespace GameItems
{
    /// <summary>
    /// The icon an interactable shows over itself, by its resource name.
    /// </summary>
    public enum IconPath
    {
        PickUpIcon,
        FireIcon,
        BoatIcon
    }
}
