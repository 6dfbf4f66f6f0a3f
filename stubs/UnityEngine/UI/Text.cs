// Stand-in for the Unity engine: UnityEngine.UI.Text.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        public virtual string text { get; set; } = string.Empty;

        public Font font { get; set; }

        public bool resizeTextForBestFit { get; set; }
    }
}
