// Stand-in for Stan's Assets (Android Native): GooglePlayerTemplate, the signed-in player (there is none here).
using UnityEngine;

public class GooglePlayerTemplate
{
    internal GooglePlayerTemplate()
    {
    }

    public Texture2D icon { get; private set; }
}
