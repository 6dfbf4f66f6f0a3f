/*
 * UI colours shared by the screens: white plus green, yellow and red tints.
 */
using UnityEngine;

namespace SimpleUI
{
    public static class RaftColors
    {
        public static readonly Color White = Color.white;
        public static readonly Color Green = new Color(0.30f, 0.78f, 0.31f);
        public static readonly Color Yellow = new Color(0.96f, 0.80f, 0.20f);
        public static readonly Color Red = new Color(0.86f, 0.22f, 0.18f);
    }
}
