// Stand-in for the Unity engine: UnityEngine.RuntimeInitializeLoadType.
namespace UnityEngine
{
    public enum RuntimeInitializeLoadType
    {
        AfterSceneLoad = 0,
        BeforeSceneLoad = 1
    }
}
