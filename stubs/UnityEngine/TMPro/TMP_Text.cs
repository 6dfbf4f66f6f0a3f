// Stand-in for TextMesh Pro: TMPro.TMP_Text. There are no font metrics: the text is measured as if each
// character were half as wide as the font size and each line 1.2 times as high.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        private const float FontSize = 36f;

        public string text { get; set; } = string.Empty;

        public Bounds bounds { get; private set; }

        public float renderedWidth
        {
            get { return bounds.size.x; }
        }

        public float renderedHeight
        {
            get { return bounds.size.y; }
        }

        public void ForceMeshUpdate()
        {
            string[] lines = (text ?? string.Empty).Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            float width = longest * FontSize * 0.5f;
            float height = text == null || text.Length == 0 ? 0f : lines.Length * FontSize * 1.2f;
            bounds = new Bounds(new Vector3(0f, 0f, 0f), new Vector3(width, height, 0f));
        }
    }
}
