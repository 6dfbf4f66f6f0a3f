namespace Core.UI
{
    /// <summary>
    /// How a tip shows: a toast goes away by itself.
    /// </summary>
    public enum TipType
    {
        Toast
    }
}
