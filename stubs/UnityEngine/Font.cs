// Stand-in for the Unity engine: UnityEngine.Font.
namespace UnityEngine
{
    public class Font : Object
    {
    }
}
