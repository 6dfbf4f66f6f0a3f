// Stand-in for the Unity engine: UnityEngine.Space.
namespace UnityEngine
{
    public enum Space
    {
        World = 0,
        Self = 1
    }
}
