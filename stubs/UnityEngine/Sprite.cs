// Stand-in for Unity's UnityEngine.Sprite: keeps the texture it was made from.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }
}
