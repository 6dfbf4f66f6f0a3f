// Stand-in for the Unity engine: UnityEngine.AsyncOperation (finished by the player loop over frames).
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}
