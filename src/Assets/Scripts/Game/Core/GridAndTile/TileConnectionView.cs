/*
 * Shows a tile connection as a tinted sprite with a number label; both references must be assigned
 * in the editor.
 */
using Common;
using UnityEngine;

namespace Game {
    public class TileConnectionView : MonoBehaviour {
        [SerializeField]
        private SpriteRenderer spriteRenderer;
        [SerializeField]
        private TextMesh text;

        private void Awake() {
            Assertion.AssertNotNull(spriteRenderer);
            Assertion.AssertNotNull(text);
        }

        /// <summary>
        /// Each call overwrites both the color and the text, with the label shown as its decimal
        /// string.
        /// </summary>
        public void UpdateDisplay(Color color, int label) {
            spriteRenderer.color = color;
            text.text = label.ToString();
        }
    }
}
