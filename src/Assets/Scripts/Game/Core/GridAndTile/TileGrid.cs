/*
 * Builds and owns the game's tile grid on top of a WorldGrid: one Tile per cell, each registered
 * as a pathfinding node and linked to its surrounding tiles. It answers coordinate and
 * world-position lookups, with world lookups bounded above by the lot's current maximum tile.
 * Paths are resolved either by jump point search towards a fixed destination or by A* towards a
 * goal predicate. Start must run before any lookup and ends by dispatching
 * TILE_GRID_INITIALIZATION_DONE. The upper world bound is refreshed when deserialization, a day
 * change or a land purchase is signalled.
 */
using ShadowStar.AStar;
using Common;
using Common.Math;
using Common.Signal;
using UnityEngine;

namespace Game {
        public class TileGrid : SignalHandlerAcademiaComponent {
        [SerializeField]
        private WorldGrid worldGrid;
        
        /// <summary>
        /// Every tile is added here as a node, and the returned handle carries that tile's
        /// neighbour links for both search methods.
        /// </summary>
        private readonly AStar<Tile> astar = new AStar<Tile>();
        
        private readonly JumpPointSearchResolution pathSearch = new JumpPointSearchResolution();
        private SimpleList<Tile> tiles;
        
        private Vector3 minGridPosition;
        /// <summary>
        /// Top-right corner of the lot's maximum tile rather than of the whole grid, so world
        /// lookups stop at the lot even when the grid is larger.
        /// </summary>
        private Vector3 maxGridPosition;

        protected override void Awake() {
            base.Awake();

            AddSignalListener(GameSignals.DESERIALIZATION_STARTED, UpdateMaxPosition);
            AddSignalListener(GameSignals.DESERIALIZATION_DONE, UpdateMaxPosition);
            AddSignalListener(GameSignals.DAY_CHANGED, UpdateMaxPosition);
            AddSignalListener(GameSignals.BOUGHT_LAND, UpdateMaxPosition);
        }
        
        private void UpdateMaxPosition(ISignalParameters parameters) {
            // Uses the queried lot maximum tile, so the bound follows the lot as it changes.
            maxGridPosition = GetTile(GameQueries.GET_LOT_MAX_POS_X.Execute(), GameQueries.GET_LOT_MAX_POS_Y.Execute()).Cell.topRightWorldPosition;
        }

        private void Start() {
            var tileCount = worldGrid.CellCount;
            // Tiles are stored in WorldGrid index order; GetTile's y * ColumnCount + x indexing
            // assumes that order is row-major.
            tiles = new SimpleList<Tile>(tileCount);
            for (int i = 0; i < tileCount; ++i) {
                var gridCell = worldGrid.GetAt(i);
                var tile = new Tile(this, gridCell);
                tile.Handle = astar.Add(tile);
                tiles.Add(tile);
            }
            Assertion.Assert(tileCount == tiles.Count);
            
            // Links are made only after every tile exists, because AddNeighbor looks up tiles that
            // a single combined pass would not have created yet.
            for (int x = 0; x < worldGrid.Columns; ++x) {
                for (int y = 0; y < worldGrid.Rows; ++y) {
                    PrepareNeighbors(x, y);
                }
            }
            
            // Tile 0 is the bottom-left cell, so its corner is the lower world bound.
            minGridPosition = tiles[0].Cell.bottomLeftWorldPosition;
            UpdateMaxPosition(null);
            
            // Dispatched last so listeners such as TileAsStructGridHandler see a fully linked grid
            // with valid bounds.
            GameSignals.TILE_GRID_INITIALIZATION_DONE.Dispatch();
        }

        private void PrepareNeighbors(int x, int y) {
            var tile = GetTile(x, y);
            // Adds up to eight links, including diagonals; AddNeighbor drops off-grid positions,
            // so a corner tile gets three and an edge tile five.
            var neighbor = new Vector2Int();
            
            neighbor.x = x - 1;
            neighbor.y = y - 1;
            AddNeighbor(tile, neighbor);
            
            neighbor.x = x;
            neighbor.y = y - 1;
            AddNeighbor(tile, neighbor);
            
            neighbor.x = x + 1;
            neighbor.y = y - 1;
            AddNeighbor(tile, neighbor);

            neighbor.x = x - 1;
            neighbor.y = y;
            AddNeighbor(tile, neighbor);
            
            neighbor.x = x + 1;
            neighbor.y = y;
            AddNeighbor(tile, neighbor);
            
            neighbor.x = x - 1;
            neighbor.y = y + 1;
            AddNeighbor(tile, neighbor);

            neighbor.x = x;
            neighbor.y = y + 1;
            AddNeighbor(tile, neighbor);

            neighbor.x = x + 1;
            neighbor.y = y + 1;
            AddNeighbor(tile, neighbor);
        }
        
        public Tile GetTile(IntVector2 tilePos) {
            return GetTile(tilePos.x, tilePos.y);
        }

        public Maybe<Tile> GetTile(Vector2Int tilePos) {
            var tile = GetTile(tilePos.x, tilePos.y);
            if (tile == null) {
                return Maybe<Tile>.Nothing;
            }
            return new Maybe<Tile>(tile);
        }

        /// <summary>
        /// Returns null outside the grid; with 10 columns, (3,2) reads tiles[23].
        /// </summary>
        public Tile GetTile(int x, int y) {
            if (x < 0 || x >= ColumnCount) {
                return null;
            }
            
            if (y < 0 || y >= RowCount) {
                return null;
            }
            
            var index = y * ColumnCount + x;
            
            return tiles[index];
        }
        
        public Option<Tile> GetTileAsOption(int x, int y) {
            var tile = GetTile(x, y);
            return tile == null ? Option<Tile>.NONE : Option<Tile>.Some(tile);
        }

        private void AddNeighbor(Tile tile, Vector2Int neighborPos) {
            if (neighborPos.x < 0 || neighborPos.x >= worldGrid.Columns) {
                return;
            }
            
            if (neighborPos.y < 0 || neighborPos.y >= worldGrid.Rows) {
                return;
            }
            
            var neighbor = GetTile(neighborPos.x, neighborPos.y);
            Assertion.Assert(tile != neighbor);
            // Each link is one-way; the reverse link is added when the neighbour's own
            // PrepareNeighbors runs.
            tile.Handle.AddPath(neighbor.Handle, new TileLink(tile, neighbor));
        }

        /// <summary>
        /// Truncates the offset from the lower bound by the tile size: with bounds starting at
        /// (0,0) and 1 by 1 tiles, (3.7, 2.2) resolves to tile (3,2). Positions outside the bounds
        /// give null.
        /// </summary>
        public Tile ResolveTileAtWorld(Vector3 position) {
            if (tiles.Count == 0) {
                return null;
            }
            if (position.x < minGridPosition.x || position.x > maxGridPosition.x) {
                return null;
            }
            if (position.y < minGridPosition.y || position.y > maxGridPosition.y) {
                return null;
            }

            var x = (int)((position.x - minGridPosition.x) / TileWorldWidth);
            var y = (int)((position.y - minGridPosition.y) / TileWorldHeight);
            return GetTile(x, y);
        }

        /// <summary>
        /// Clamps each axis separately: below the lower bound gives index 0, above the upper bound
        /// gives the last index inside it, and an in-range axis is truncated as usual. With x
        /// bounds of 0 and 20 and 1-unit tiles, x = 25 maps to column 19.
        /// </summary>
        public Tile ResolveTileAtWorldWithCapping(Vector3 position) {
            if (tiles.Count == 0) {
                return null;
            }

            var tile = ResolveTileAtWorld(position);
            if (tile != null) {
                return tile;
            }
            
            var x = 0;
            var y = 0;
                
            if (position.x < minGridPosition.x) {
                x = (int)((minGridPosition.x - minGridPosition.x) / TileWorldWidth);
            }else if (position.x > maxGridPosition.x) {
                x = (int)((maxGridPosition.x - minGridPosition.x) / TileWorldWidth);
                x--; // we subtract one to adjust it back into the grid
            }
                
            if (position.y < minGridPosition.y) {
                y = (int)((minGridPosition.y - minGridPosition.y) / TileWorldHeight);
            }
            else if (position.y > maxGridPosition.y) {
                y = (int)((maxGridPosition.y - minGridPosition.y) / TileWorldHeight);
                y--;
            }

            // These run after the clamping, so an axis that lies inside the bounds replaces the
            // default of 0 with its real index.
            if (position.x >= minGridPosition.x && position.x <= maxGridPosition.x) {
                x = (int)((position.x - minGridPosition.x) / TileWorldWidth);
            }
            if (position.y >= minGridPosition.y && position.y <= maxGridPosition.y) {
                y = (int)((position.y - minGridPosition.y) / TileWorldHeight);
            }
                
            return GetTile(x, y);
        }
        
        public Option<Tile> ResolveTileAtWorldAsOption(Vector3 position) {
            var tile = ResolveTileAtWorld(position);
            if (tile == null) {
                return Option<Tile>.NONE;
            }
            return Option<Tile>.Some(tile);
        }

        public bool IsInsideMap(Vector3 position) {
            if (tiles.Count == 0) {
                return false;
            }
            if (position.x < minGridPosition.x || position.x > maxGridPosition.x) {
                return false;
            }
            if (position.y < minGridPosition.y || position.y > maxGridPosition.y) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Jump point search using the shared octile heuristic; checkConnectionLabel is passed
        /// through to the search.
        /// </summary>
        public void ResolvePath(AStarPath<Tile> path, Tile start, Tile destination, Reachability<Tile> reachability, bool checkConnectionLabel = true) {
            pathSearch.Init(start.Handle, destination.Handle, TileHeuristicCostCalculator.GetInstance(), reachability, checkConnectionLabel);
            pathSearch.Execute(path);
        }
        
        public void ResolvePath(AStarPath<Tile> path, Tile start, GoalIdentifier<Tile> goalIdentifier, Reachability<Tile> reachability) {
            // Goal-predicate searches use plain A* over the same nodes and heuristic.
            astar.ResolvePath(path, start.Handle, goalIdentifier, TileHeuristicCostCalculator.GetInstance(), reachability);
        }

        /// <summary>
        /// Assumes every cell has the same size as tile 0.
        /// </summary>
        public float TileWorldWidth {
            get { return tiles[0].Cell.width; }
        }

        public float TileWorldHeight {
            get { return tiles[0].Cell.height; }
        }

        public int ColumnCount {
            get { return worldGrid.Columns; }
        }

        public int RowCount {
            get { return worldGrid.Rows; }
        }

        /// <summary>
        /// Clears the items of every tile; links and bounds stay as they are.
        /// </summary>
        public void ClearTiles() {
            var count = tiles.Count;
            for (int i = 0; i < count; ++i) {
                tiles[i].ClearItems();
            }
        }
    }
}
