namespace GameItems
{
    /// <summary>
    /// The points of a building piece that another piece snaps to.
    /// </summary>
    public enum CombinedPoints
    {
        Floor,
        Wall,
        Roof
    }
}
