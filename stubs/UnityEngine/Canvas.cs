// Stand-in for the Unity engine: UnityEngine.Canvas.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public float scaleFactor { get; set; } = 1f;

        public int sortingOrder { get; set; }
    }
}
