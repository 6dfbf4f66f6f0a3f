// Stand-in for the Unity engine: UnityEngine.CanvasRenderer (keeps the alpha a Graphic is drawn with).
namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        internal float alpha { get; private set; } = 1f;

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }
    }
}
