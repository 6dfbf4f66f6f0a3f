/// <summary>
/// A row of the older game's inventory database: an item and how many of it the player (or a chest,
/// by its handlerId) holds, with the durability of a tool.
/// </summary>
public class InventoryDB_Record
{
    public int id { get; set; }
    public int count { get; set; }
    public string name { get; set; }
    public int durability { get; set; }
    public int handlerId { get; set; }
}
