namespace GameItems
{
    /// <summary>
    /// The workbench a craft needs; Null for a craft made by hand.
    /// </summary>
    public enum Workbench
    {
        Null
    }
}
