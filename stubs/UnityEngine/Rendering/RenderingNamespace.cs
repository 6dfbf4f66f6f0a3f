// Stand-in for the Unity engine: the UnityEngine.Rendering namespace (nothing from it is used; the type lets `using` compile).
namespace UnityEngine.Rendering
{
    internal static class RenderingNamespace
    {
    }
}
