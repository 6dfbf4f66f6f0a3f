// Stand-in for the Unity engine: UnityEngine.Sprite.
namespace UnityEngine
{
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.name = texture != null ? texture.name : null;
            return sprite;
        }
    }
}
