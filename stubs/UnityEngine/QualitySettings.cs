// Stand-in for the Unity engine: UnityEngine.QualitySettings. Keeps the chosen level; nothing is rendered.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static int _level;

        public static void SetQualityLevel(int index)
        {
            _level = index;
        }
    }
}
