// Stand-in for the Unity engine: UnityEngine.TrailRenderer.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
