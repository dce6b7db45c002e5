// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: keeps its text (rich-text tags left as given).
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text { get; set; }
    }
}
