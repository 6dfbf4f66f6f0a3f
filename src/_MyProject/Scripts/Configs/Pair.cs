using System;

/// <summary>
/// One remote config key with its value, as it is saved to XML.
/// </summary>
[Serializable]
public class Pair
{
    public string key;
    public string value;

    public Pair()
    {
    }

    public Pair(string key, string value)
    {
        this.key = key;
        this.value = value;
    }
}
