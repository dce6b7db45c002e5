// Stand-in for Unity's UnityEngine.Canvas: keeps its sorting layer id.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public int sortingLayerID { get; set; }
    }
}
