// Stand-in for Ultimate Mobile: UM_InAppProduct. No store answers here, so no price is known.
using System;
using UnityEngine;

[Serializable]
public class UM_InAppProduct
{
    public string id { get; set; }

    public string DisplayName { get; set; }

    public string Description { get; set; }

    public Texture2D Texture { get; set; }

    public string Title
    {
        get { return DisplayName; }
    }

    public string LocalizedPrice
    {
        get { return string.Empty; }
    }

    public bool IsConsumable
    {
        // Always false here, unlike Ultimate Mobile's per-product setting.
        get { return false; }
    }
}
