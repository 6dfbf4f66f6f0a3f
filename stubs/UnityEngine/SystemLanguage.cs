// Stand-in for the Unity engine: UnityEngine.SystemLanguage (the languages the game tells apart).
namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }
}
