// Stand-in for the Unity engine: UnityEngine.Shader.
namespace UnityEngine
{
    public class Shader : Object
    {
    }
}
