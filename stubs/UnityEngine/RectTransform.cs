// Stand-in for Unity's UnityEngine.RectTransform: a Transform with a size (centred pivot).
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 size;

        /// <summary>
        /// The pivot is always centred here, whereas Unity's rect follows the pivot that is set.
        /// </summary>
        public Rect rect => new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float value)
        {
            if (axis == Axis.Horizontal)
            {
                size.x = value;
            }
            else
            {
                size.y = value;
            }
        }
    }
}
