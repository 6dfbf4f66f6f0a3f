// Stand-in for the Unity engine: UnityEngine.Sprite (the texture it shows and the part of it).
namespace UnityEngine
{
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.name = texture != null ? texture.name : null;
            sprite.texture = texture;
            sprite.rect = rect;
            return sprite;
        }
    }
}
