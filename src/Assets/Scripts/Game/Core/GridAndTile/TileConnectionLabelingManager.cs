/*
 * Maintains per-tile labels produced by flood filling between dividers, with an optional coloured
 * overlay per tile. After deserialization it fills the whole grid from tile (0,0). After that,
 * placing or removing an object restarts the fill from the tiles around that object. A swappable
 * labeling strategy decides which tiles are dividers, which objects trigger a fill and what label
 * a tile holds. The FloodFiller is built with a per-frame process count and reports each processed
 * tile back so its view can be recoloured. A game variable can disable the whole component at
 * startup.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game {
    public sealed class TileConnectionLabelingManager : SignalHandlerAcademiaComponent {
        [SerializeField]
        private Color blockerColor = ColorUtils.BLACK;
        [SerializeField]
        private List<Color> colors = new List<Color>();
        [SerializeField]
        private PrefabManager pool;
        
        [SerializeField] 
        private string labelingEnabledVariable = "TileConnectionLabelingEnabled";
        [SerializeField] 
        private string viewEnabledVariable = "TileConnectionViewEnabled";
        [SerializeField] 
        private string processCountPerFrameVariable = "TileConnectionLabelingProcessCount";
        
        private TileGrid grid;
        
        private BoolGameVariable labelingEnabled;
        private BoolGameVariable viewEnabled;
        private IntGameVariable processCountPerFrame;
        
        /// <summary>
        /// Supplies a new value to each FloodFiller.Start call, so no two fill runs share a
        /// timestamp.
        /// </summary>
        private readonly IdGenerator timestampGenerator = new IdGenerator(1);
        /// <summary>
        /// Caches one overlay view per tile position, so repeated updates reuse the pooled object
        /// instead of requesting another.
        /// </summary>
        private readonly IntVec2Dictionary<TileConnectionView> viewMap = new IntVec2Dictionary<TileConnectionView>();

        private TileEnclosureRecognizer enclosureRecognizer;
        private FloodFiller floodFiller;

        private KeyCode toggleViewKeyCode = KeyCode.F;
        private bool showView = true;

        /// <summary>
        /// OnObjectAdded ignores placements until the first full fill after deserialization has
        /// run.
        /// </summary>
        private bool initialFloodFillDone = false;

        private ITileLabelingStrategy strategy;

        private const float ALPHA = 0.75f;
        private const string VIEW_PREFAB_NAME = "TileConnectionView";

        protected override void Awake() {
            base.Awake();
            
            labelingEnabled = new BoolGameVariable(labelingEnabledVariable);
            // Returning right after the destroy also skips the listener registration below, so a
            // disabled labeler never reacts to signals.
            if (!labelingEnabled.Value) {
                DestroyImmediate(gameObject);
                return;
            }
                
            viewEnabled = new BoolGameVariable(viewEnabledVariable);
            // The prefab pool is only required when views are shown.
            if (viewEnabled.Value) {
                Assertion.AssertNotNull(pool);   
            }
            processCountPerFrame = new IntGameVariable(processCountPerFrameVariable);
            
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, DoInitialFloodFill);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectAdded);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectRemoved);
        }

        private void Start() {
            // A strategy assigned through the Strategy property before Start takes precedence over
            // this default.
            if (strategy == null) {
                strategy = new ConnectionLabelingStrategy();
            }
            Assertion.AssertNotNull(strategy);
                
            enclosureRecognizer = new TileEnclosureRecognizer(strategy);
            // UpdateView is passed as the per-tile callback, so every tile the filler processes
            // refreshes its overlay.
            floodFiller = new FloodFiller(processCountPerFrame.Value, strategy, UpdateView);
        }
        
        private void DoInitialFloodFill(ISignalParameters parameters) {
            if (grid == null) {
                grid = TileUtils.ResolveTileGrid();
            }
            // The initial fill is seeded with the single corner tile (0,0) and gets a fresh
            // timestamp.
            floodFiller.Reset();
            floodFiller.Add(grid.GetTile(0, 0));
            floodFiller.Start(timestampGenerator.Generate());
            initialFloodFillDone = true;
        }
        
        private void OnObjectAdded(ISignalParameters parameters) {
            if (!initialFloodFillDone) {
                return;
            }
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            if (objectData.TileData.WorkerTask || objectData.IsDismantleMarker()) {
                return; // worker task data doesn't affect anything
            }
            // Placement checks for an enclosure and leaves the object's own tiles out of the
            // seeds.
            CheckForFlooding(objectData, true, false);
        }
        
        public void CheckForFlooding(ObjectData objectData, bool checkEnclosure, bool includeCurrentTile) {
            var layout = objectData.RotatedLayout;
            var objectPositionMin = objectData.MinPos;
            
            if (grid == null) {
                grid = TileUtils.ResolveTileGrid();
            }
            
            for (int x = 0; x < layout.Width; ++x) {
                for (int y = 0; y < layout.Height; ++y) {
                    var flag = layout.GetFlagValue(x, y);
                    if (!TileItemLayout.ContainsOccupyItem(flag)) {
                        continue;
                    }

                    // Cells the strategy rejects for this object never seed a fill.
                    if (!strategy.ShouldFlood(objectData, flag)) {
                        continue;
                    }

                    var tile = grid.GetTile(objectPositionMin.x + x, objectPositionMin.y + y);
                    if (tile == null) {
                        continue;
                    }

                    // With checkEnclosure the method fills at most once, from the first occupied
                    // tile the recognizer reports as enclosing, then returns. Without it, every
                    // qualifying tile triggers its own FloodThroughNeighbors call, and each call
                    // resets the filler and starts a new run.
                    if (checkEnclosure) {
                        if (enclosureRecognizer.HasEnclosure(tile)) {
                            FloodThroughNeighbors(tile, includeCurrentTile);
                            return;
                        }
                    }
                    else {
                        FloodThroughNeighbors(tile, includeCurrentTile);
                    }
                }
            }
        }
        
        private void FloodThroughNeighbors(Tile tile, bool includeCurrentTile) {
            // Uses the tile's own grid; this local shadows the field.
            var grid = tile.Grid;
            floodFiller.Reset();
            
            // On removal the object's own tile is seeded too, together with its open neighbours.
            if (includeCurrentTile) {
                floodFiller.Add(tile);
            }
                
            var tilePosition = tile.Position;
            // Only the four orthogonal neighbours are seeded. Off-grid positions come back null
            // from GetTile and dividers are skipped, so a tile boxed in on all four sides starts a
            // run with no seeds unless includeCurrentTile is set.
            var aboveTile = grid.GetTile(tilePosition.x, tilePosition.y + 1);
            if (aboveTile != null && !strategy.IsDivider(aboveTile)) {
                floodFiller.Add(aboveTile);
            }
                
            var bottomTile = grid.GetTile(tilePosition.x, tilePosition.y - 1);
            if (bottomTile != null && !strategy.IsDivider(bottomTile)) {
                floodFiller.Add(bottomTile);
            }
                
            var rightTile = grid.GetTile(tilePosition.x + 1, tilePosition.y);
            if (rightTile != null && !strategy.IsDivider(rightTile)) {
                floodFiller.Add(rightTile);
            }
                
            var leftTile = grid.GetTile(tilePosition.x - 1, tilePosition.y);
            if (leftTile != null && !strategy.IsDivider(leftTile)) {
                floodFiller.Add(leftTile);
            }
                
            floodFiller.Start(timestampGenerator.Generate());
        }
        
        private void OnObjectRemoved(ISignalParameters parameters) {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            if (objectData != null && (objectData.TileData.WorkerTask || objectData.IsDismantleMarker())) {
                return; // worker task data doesn't affect anything
            }
            // Removal fills from every occupied tile without an enclosure check and adds each tile
            // itself as a seed.
            CheckForFlooding(objectData, false, true);
        }

        private void UpdateView(Tile tile) {
            if (!viewEnabled.Value) {
                return;
            }
            var view = ResolveView(tile);
            var label = strategy.GetLabel(tile);
            // Dividers are drawn in blockerColor whatever their label; other tiles get the colour
            // for their label, both at ALPHA opacity.
            if (strategy.IsDivider(tile)) {
                var color = blockerColor;
                color.a = ALPHA;
                view.UpdateDisplay(color, label);
            }
            else {
                view.UpdateDisplay(ResolveColor(label), label);
            }
        }
        
        private TileConnectionView ResolveView(Tile tile) {
            if (viewMap.Contains(tile.Position)) {
                return viewMap.Get(tile.Position);
            }
            
            // Views are created lazily the first time a tile is reported and placed at the tile's
            // centre.
            var viewObject = pool.Request(VIEW_PREFAB_NAME);
            var worldPosition = tile.Cell.centerWorldPosition;
            worldPosition.z = -9; // Z = -9 is in front of the floor, but behind everything else
            viewObject.transform.position = worldPosition;

            var view = viewObject.GetComponent<TileConnectionView>();
            viewMap.Add(tile.Position, view);
            return view;
        }

        private Color ResolveColor(int label) {
            // Labels start at 1, so label 1 maps to colors[0].
            var normalizedLabel = label - 1;
            if (normalizedLabel < colors.Count) {
                var color = colors[normalizedLabel];
                color.a = ALPHA;
                return color;
            }
            
            // Missing colours are generated at random and appended until the list reaches the
            // label. With three configured colours, label 5 appends two random colours and returns
            // the second, now stored at index 4, so later calls reuse it.
            Color newColor;
            do {
                newColor = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), ALPHA);
                colors.Add(newColor);
            } while (colors.Count <= normalizedLabel);
            return newColor;
        }

        public KeyCode ToggleViewKeyCode {
            get => toggleViewKeyCode;
            set => toggleViewKeyCode = value;
        }

        public ITileLabelingStrategy Strategy {
            get => strategy;
            set => strategy = value;
        }

        public FloodFiller FloodFiller => floodFiller;

        private void Update() {
            // This runs every frame even when views are disabled, so labeling continues without an
            // overlay.
            floodFiller.Update();
            
            if (viewEnabled.Value) {
                CheckToggleViewKey();
            }
        }

        private void CheckToggleViewKey() {
            if (Input.GetKeyDown(toggleViewKeyCode)) {
                // Toggles visibility of every view cached so far.
                showView = !showView;
                viewMap.TraverseItems(view => {
                    view.gameObject.SetActive(showView);
                });
            }
        }
    }
}
