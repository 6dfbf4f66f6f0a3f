// Stand-in for the Unity engine: UnityEngine.ColorUtility.
namespace UnityEngine
{
    public static class ColorUtility
    {
        // "RRGGBBAA" in upper-case hexadecimal.
        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
