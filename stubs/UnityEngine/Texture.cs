// Stand-in for Unity's UnityEngine.Texture: a size holder.
namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; protected set; }

        public int height { get; protected set; }
    }
}
