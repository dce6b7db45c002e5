// Stand-in for Unity's UnityEngine.TextMesh: keeps its text.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; }
    }
}
