// Stand-in for Stan's Assets (Android Native): GoogleProductTemplate, a Google Play product description.
using UnityEngine;

public class GoogleProductTemplate
{
    public string SKU { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public string LocalizedPrice { get; set; }

    public Texture2D Texture { get; set; }
}
