// Stand-in for the Unity engine: UnityEngine.WaitForEndOfFrame (resumes after LateUpdate of the frame).
namespace UnityEngine
{
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
