// Stand-in for the Unity engine: UnityEngine.Animation.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
    }
}
