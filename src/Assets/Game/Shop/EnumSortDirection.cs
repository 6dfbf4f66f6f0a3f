/// <summary>
/// A sort direction as an integer constant; only Ascending, equal to one, exists.
/// </summary>
public static class EnumSortDirection
{
    public const int Ascending = 1;
}
