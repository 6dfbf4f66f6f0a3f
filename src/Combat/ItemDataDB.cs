using GameItems;

/// <summary>
/// A row of the item database's item table.
/// </summary>
public class ItemDataDB : ItemData
{
}
