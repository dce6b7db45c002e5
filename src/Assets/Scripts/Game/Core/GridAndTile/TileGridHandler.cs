/*
 * Exposes the TileGrid to the rest of the game. Path-resolution and tile-clearing signals are
 * unpacked from their parameters and forwarded to the grid. The query system gets resolvers for
 * the grid itself and for a random tile without a physical blocker. Resolvers are registered in
 * Awake and removed by the same keys in OnDestroy.
 */
using Common;
using Common.Query;
using Common.Signal;
using ShadowStar.AStar;
using UnityEngine;

namespace Game {
    class TileGridHandler : AcademiaComponent {
        [SerializeField]
        private TileGrid grid;
        private SignalIntegrityHandler signalIntegrity;
        
        private void Awake() {
            Assertion.AssertNotNull(grid);
            // Signal handlers are registered through SignalIntegrityHandler, which must sit on the
            // same object.
            signalIntegrity = this.GetRequiredComponent<SignalIntegrityHandler>();
            signalIntegrity.Add(GameSignals.RESOLVE_PATH, ResolvePath);
            signalIntegrity.Add(GameSignals.RESOLVE_PATH_WITH_GOAL_IDENTIFIER, ResolvePathWithGoalIdentifier);
            signalIntegrity.Add(GameSignals.CLEAR_TILES, ClearTiles);
            QuerySystem.RegisterResolver("GetTileGrid",
                (request => {
                    return grid;
                }));
            QuerySystem.RegisterResolver(nameof(GetRandomUnblockedTile),
                (request => {
                    return GetRandomUnblockedTile();
                }));
        }

        private void OnDestroy() {
            QuerySystem.RemoveResolver("GetTileGrid");
            QuerySystem.RemoveResolver(nameof(GetRandomUnblockedTile));
        }

        private void ResolvePath(ISignalParameters parameters) {
            var path = parameters.GetParameter("Path") as AStarPath<Tile>;
            var start = parameters.GetParameter("Start") as Tile;
            var destination = parameters.GetParameter("Destination") as Tile;
            // Reachability is optional, and the grid receives null when the parameter is absent;
            // the connection-label check keeps its default of true.
            Reachability<Tile> reachability = null;
            if (parameters.HasParameter("Reachability")) {
                reachability = parameters.GetParameter("Reachability") as Reachability<Tile>;
            }
            grid.ResolvePath(path, start, destination, reachability);
        }
        
        private void ResolvePathWithGoalIdentifier(ISignalParameters parameters) {
            var path = parameters.GetParameter("Path") as AStarPath<Tile>;
            var start = parameters.GetParameter("Start") as Tile;
            var goalIdentifier = parameters.GetParameter("GoalIdentifier") as GoalIdentifier<Tile>;
            Reachability<Tile> reachability = null;
            if (parameters.HasParameter("Reachability")) {
                reachability = parameters.GetParameter("Reachability") as Reachability<Tile>;
            }
            grid.ResolvePath(path, start, goalIdentifier, reachability);
        }
        
        private void ClearTiles(ISignalParameters parameters) {
            grid.ClearTiles();
        }

        /// <summary>
        /// Samples uniformly over the whole grid, since Random.Range with int arguments excludes
        /// the upper bound, and retries until the tile has no physical blocker.
        /// </summary>
        private Tile GetRandomUnblockedTile() {
            Tile tile;
            do {
                var x = UnityEngine.Random.Range(0, grid.ColumnCount);
                var y = UnityEngine.Random.Range(0, grid.RowCount);
                tile = grid.GetTile(x, y);
            } while (tile.HasPhysicalBlocker);

            return tile;
        }
    }
}
