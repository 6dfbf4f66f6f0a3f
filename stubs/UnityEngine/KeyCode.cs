// Stand-in for the Unity engine: UnityEngine.KeyCode (the keys the game reads).
namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32
    }
}
