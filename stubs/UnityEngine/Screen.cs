// Stand-in for the Unity engine: UnityEngine.Screen. A fixed full-HD landscape screen.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
        public static int sleepTimeout { get; set; } = -2;
    }
}
