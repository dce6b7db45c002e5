/*
 * Holds two display flags and answers queries about them. Zone edit mode is switched on and off by
 * two signals. Whether zone names are allowed starts from the inspector value and is later set by
 * the zone-name settings toggle.
 */
using Common.Signal;
using UnityEngine;

namespace Game {
    public class ZoneDisplayState : SignalHandlerAcademiaComponent {
        /// <summary>
        /// Only a start value, which ApplyZoneNameSettings overwrites.
        /// </summary>
        [SerializeField] private bool allowZoneName = true;

        private bool zoneEditMode;

        protected override void Awake() {
            base.Awake();
            AddSignalListener(GameSignals.TOGGLE_ZONE_EDIT_MODE_ON, OnToggleZoneEditModeOn);
            AddSignalListener(GameSignals.TOGGLE_ZONE_EDIT_MODE_OFF, OnToggleZoneEditModeOff);
            GameSignals.APPLY_ZONE_NAME_SETTINGS_TOGGLE.AddListener(ApplyZoneNameSettings);
            // Both providers read the fields at query time, so later changes show in later
            // answers.
            GameQueries.IS_ZONE_EDIT_MODE.RegisterProvider(parameter => zoneEditMode);
            GameQueries.ALLOW_ZONE_NAME.RegisterProvider(parameter => allowZoneName);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameSignals.APPLY_ZONE_NAME_SETTINGS_TOGGLE.RemoveListener(ApplyZoneNameSettings);
        }

        private void OnToggleZoneEditModeOn(ISignalParameters parameters) {
            zoneEditMode = true;
        }

        private void OnToggleZoneEditModeOff(ISignalParameters parameters) {
            zoneEditMode = false;
        }

        private void ApplyZoneNameSettings(VideoSettingsParameter parameter) {
            allowZoneName = parameter.ToggleValue;
        }
    }
}
