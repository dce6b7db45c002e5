// Stand-in for Unity's UnityEngine.UI.Image: keeps its sprite.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
