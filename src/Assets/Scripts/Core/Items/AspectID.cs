namespace Core.Items
{
    // The aspects that the game's objects read by name.
    public enum AspectID
    {
        STAT_Health
    }
}
