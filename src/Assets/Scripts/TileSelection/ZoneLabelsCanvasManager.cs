/*
 * Keeps one pooled ZoneLabel per zone id on a canvas sized to the tile grid. On
 * ADJUST_LABEL_FOR_ZONE a label is created or reused, sized from the zone's label width and height
 * and placed at the midpoint of its label bounds; it is recycled when the zone is removed.
 * Visibility follows the zone name setting, and labels are forced on while zone edit mode is
 * active. PrepareMainCanvas caches the grid when it finishes initializing, and UpdateZoneLabel
 * needs that grid, so grid initialization must come before any label update.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Signal;
using UnityEngine;

namespace Game {
    public class ZoneLabelsCanvasManager : SignalHandlerAcademiaComponent {
        [SerializeField] private Canvas mainCanvas;
        [SerializeField] private PrefabManager pool;

        private TileGrid grid;
        private readonly Dictionary<int, ZoneLabel> zoneLabels = new Dictionary<int, ZoneLabel>();

        /// <summary>
        /// Converts tile counts to canvas units: a label 3 tiles wide is sized to 192.
        /// </summary>
        private const int PIXELS_PER_TILE = 64;
        private const string ZONE_LABEL_PREFAB_NAME = "ZoneLabelPro";

        protected override void Awake() {
            base.Awake();
            Assertion.Assert(mainCanvas);
            AddSignalListener(GameSignals.TILE_GRID_INITIALIZATION_DONE, PrepareMainCanvas);
            AddSignalListener(GameSignals.ADJUST_LABEL_FOR_ZONE, UpdateZoneLabel);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneRemoved);
            AddSignalListener(GameSignals.TOGGLE_ZONE_EDIT_MODE_ON, OnToggleZoneEditModeOn);
            AddSignalListener(GameSignals.TOGGLE_ZONE_EDIT_MODE_OFF, OnToggleZoneEditModeOff);
            // These two listeners are added directly rather than through AddSignalListener, so
            // OnDestroy removes them by hand.
            GameSignals.ADJUST_ZONE_LABEL_SORTING_LAYER.AddListener(AdjustCanvasSortingLayer);
            GameSignals.APPLY_ZONE_NAME_SETTINGS_TOGGLE.AddListener(ApplyZoneNameVisibilitySettings);
        }

        protected override void OnDestroy() {
            base.OnDestroy();
            GameSignals.ADJUST_ZONE_LABEL_SORTING_LAYER.RemoveListener(AdjustCanvasSortingLayer);
            GameSignals.APPLY_ZONE_NAME_SETTINGS_TOGGLE.RemoveListener(ApplyZoneNameVisibilitySettings);
        }

        private void OnToggleZoneEditModeOn(ISignalParameters parameters) {
            SetZoneLabelsVisibility(true);
        }

        private void OnToggleZoneEditModeOff(ISignalParameters parameters) {
            // Leaving edit mode restores whatever the zone name setting allows.
            SetZoneLabelsVisibility(GameQueries.ALLOW_ZONE_NAME.Execute());
        }

        private void ApplyZoneNameVisibilitySettings(VideoSettingsParameter parameter) {
            SetZoneLabelsVisibility(parameter.ToggleValue);
        }

        private void SetZoneLabelsVisibility(bool state) {
            foreach (var zoneLabel in zoneLabels.Values) {
                zoneLabel.SetEnabled(state);
            }
        }

        private void AdjustCanvasSortingLayer(SortingLayerIdParameter parameter) {
            mainCanvas.sortingLayerID = parameter.id;
        }

        private void OnZoneRemoved(ISignalParameters parameters) {
            var zone = parameters.GetParameter("Zone") as Zone;
            // A signal without a zone is ignored; a zone without a label is tolerated by the
            // null-conditional call.
            if (zone == null) {
                return;
            }

            var zoneLabel = zoneLabels.Find(zone.Id);
            zoneLabel?.Recycle();
            zoneLabels.Remove(zone.Id);
        }

        private void UpdateZoneLabel(ISignalParameters parameters) {
            var zone = parameters.GetParameter("Zone") as Zone;
            var name = parameters.GetParameter("Name") as string;

            ZoneLabel zoneLabel;
            if (zoneLabels.ContainsKey(zone.Id)) {
                zoneLabel = zoneLabels.Find(zone.Id);
            }
            else {
                // New labels come from the pool, are parented to the canvas and scaled to 0.16
                // once; reused labels keep those settings.
                var instance = pool.Request(ZONE_LABEL_PREFAB_NAME);

                zoneLabel = instance.GetComponent<ZoneLabel>();
                zoneLabel.RectTransform.SetParent(mainCanvas.transform);
                zoneLabel.RectTransform.SetXScale(0.16f);
                zoneLabel.RectTransform.SetYScale(0.16f);

                zoneLabels.Add(zone.Id, zoneLabel);
            }

            // The label is centered between the centers of the two corner tiles of the label
            // bounds.
            var minTile = grid.GetTile(zone.LabelBounds.Min);
            var maxTile = grid.GetTile(zone.LabelBounds.Max);

            // Example: label bounds from (2,5) to (6,5) give width 5 and height 1, so 320 by 64
            // units.
            zoneLabel.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                zone.LabelWidth * PIXELS_PER_TILE);
            zoneLabel.RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                zone.LabelHeight * PIXELS_PER_TILE);

            var worldPos = (minTile.Cell.centerWorldPosition + maxTile.Cell.centerWorldPosition) * 0.5f;
            zoneLabel.RectTransform.position = worldPos;
            // Without a custom name only the passed name is shown; otherwise the zone name goes
            // above it, left-aligned at 70% size on a tighter line.
            if (string.IsNullOrEmpty(zone.Name)) {
                zoneLabel.SetText(name);
            }
            else {
                zoneLabel.SetText("<line-height=60%>" +
                                  "<align=\"left\">" +
                                  "<size=70%>" + zone.Name + "</size>" +
                                  "</align>" +
                                  "</line-height>" +
                                  Environment.NewLine + name);
            }

            // Shown when the name setting allows it or zone edit mode is on, matching the toggle
            // handlers.
            zoneLabel.SetEnabled(GameQueries.ALLOW_ZONE_NAME.Execute() ||
                                 GameQueries.IS_ZONE_EDIT_MODE.Execute());
        }


        private void PrepareMainCanvas(ISignalParameters parameters) {
            grid = TileUtils.Grid;
            Assertion.Assert(grid);
            // The canvas spans the whole grid in world units times PIXELS_PER_TILE.
            var width = grid.ColumnCount * grid.TileWorldWidth;
            var height = grid.RowCount * grid.TileWorldHeight;

            var mainCanvasRect = mainCanvas.GetComponent<RectTransform>();
            mainCanvasRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width * PIXELS_PER_TILE);
            mainCanvasRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height * PIXELS_PER_TILE);
        }
    }
}
