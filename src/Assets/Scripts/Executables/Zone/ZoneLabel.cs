using Common;
using TMPro;
using UnityEngine;

namespace Game {
    public class ZoneLabel : AcademiaComponent {
        private TextMeshProUGUI zoneName;
        private RectTransform rectTransform;
        private SwarmItem swarmItem;

        private void Awake() {
            zoneName = GetComponent<TextMeshProUGUI>();
            Assertion.AssertNotNull(zoneName);
            rectTransform = GetComponent<RectTransform>();
            Assertion.AssertNotNull(rectTransform);
            swarmItem = GetComponent<SwarmItem>();
            Assertion.AssertNotNull(swarmItem);
           
        }

        public void Recycle() {
            swarmItem.Recycle();
        }

        public void SetText(string newString) {
            zoneName.text = newString;
        }

        public void SetEnabled(bool state) {
            zoneName.enabled = state;
        }

        public RectTransform RectTransform => rectTransform;
    }
}
