using System;

/// <summary>
/// The remote config's keys and values, the root of their XML file.
/// </summary>
[Serializable]
public class PairArray
{
    public Pair[] pairs;

    public PairArray()
    {
    }

    public PairArray(Pair[] pairs)
    {
        this.pairs = pairs;
    }
}
