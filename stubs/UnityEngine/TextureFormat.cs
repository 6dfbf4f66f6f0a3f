// Stand-in for the Unity engine: UnityEngine.TextureFormat.
namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32 = 4
    }
}
