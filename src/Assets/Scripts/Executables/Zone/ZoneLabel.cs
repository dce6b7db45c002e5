/*
 * Holds a pooled label's TextMeshPro text, RectTransform and SwarmItem, letting the canvas manager
 * set its text, show or hide it, place it and return it to the pool.
 */
using Common;
using TMPro;
using UnityEngine;

namespace Game {
    public class ZoneLabel : AcademiaComponent {
        private TextMeshProUGUI label;
        private RectTransform rectTransform;
        private SwarmItem swarmItem;

        /// <summary>
        /// All three lookups are asserted here because every other member uses the cached
        /// references without null checks.
        /// </summary>
        private void Awake() {
            label = GetComponent<TextMeshProUGUI>();
            Assertion.AssertNotNull(label);
            rectTransform = GetComponent<RectTransform>();
            Assertion.AssertNotNull(rectTransform);
            swarmItem = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarmItem);
           
        }

        public void Recycle() {
            swarmItem.Recycle();
        }

        public void SetText(string newString) {
            label.text = newString;
        }

        public void SetEnabled(bool state) {
            label.enabled = state;
        }

        public RectTransform RectTransform => rectTransform;
    }
}
