/// <summary>
/// A row of the item database's animal table.
/// </summary>
public class BeastRecord
{
    public int id { get; set; }
    public string name { get; set; }
}
