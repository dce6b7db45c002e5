/*
 * Reports whether a tile might close an enclosure: by the injected strategy it must be a divider,
 * and at least two of its eight neighbors must also be dividers.
 */
using Common.Math;

namespace Game {
    public class TileEnclosureRecognizer {
        private TileGrid grid;

        private readonly ITileLabelingStrategy strategy;

        public TileEnclosureRecognizer(ITileLabelingStrategy strategy) {
            this.strategy = strategy;
        }

        public bool HasEnclosure(Tile startTile) {
            if (!strategy.IsDivider(startTile)) {
                return false;
            }
            
            // The grid is cached here so IsEnclosurePossible can look up neighbors, so it is only
            // valid after this assignment.
            grid = startTile.Grid;
            return IsEnclosurePossible(startTile);
        }

        private bool IsEnclosurePossible(Tile tile) {
            var tilePos = tile.Position;
            var neighborCount = 0;
            for (int x = -1; x <= 1; ++x) {
                for (int y = -1; y <= 1; ++y) {
                    if (x == 0 && y == 0) {
                        continue;
                    }
                    var neighbor = grid.GetTile(tilePos.x + x, tilePos.y + y);
                    // Null neighbors are skipped, so they never count toward the two.
                    if (neighbor == null) {
                        continue;
                    }
                    if (strategy.IsDivider(neighbor)) {
                        neighborCount++;
                        // Diagonal neighbors count too, so two corner dividers are enough to
                        // return true early.
                        if (neighborCount >= 2) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
