// Stand-in for Unity's UnityEngine.SpriteRenderer: keeps its sprite, colour and sorting layer.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public string sortingLayerName { get; set; } = "Default";
    }
}
