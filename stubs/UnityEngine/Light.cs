// Stand-in for the Unity engine: UnityEngine.Light.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
