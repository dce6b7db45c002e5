/*
 * Finds a rectangle of a zone's tiles to hold its label. It picks the row with the most tiles
 * belonging to the zone, makes the label bounds span that row's zone tiles, then grows them
 * downward and then upward one row at a time. A row is accepted only if every column under the
 * bounds has a tile and at most one of those tiles belongs to another zone. Each step yields null
 * between rows, and all changes are made in place on the zone's LabelBounds.
 */
using System.Collections;
using Common;
using Common.Math;

namespace Game {
    public class ZoneLabelBoundsResolver {
        private readonly Zone zone;
        private const int MAX_NON_ZONE_COUNT_FOR_VERTICAL_EXPANSION = 1;

        public ZoneLabelBoundsResolver(Zone zone) {
            this.zone = zone;
        }

        public IEnumerator Recalculate() {
            var grid = TileUtils.ResolveTileGrid();
            yield return ResolveWidestRow(grid);
            yield return ExpandBottom(grid);

            yield return ExpandTop(grid);
        }

        private IEnumerator ResolveWidestRow(TileGrid grid) {
            var min = zone.MinimumBounds;
            var max = zone.MaximumBounds;

            // Stays -1 if no row holds a zone tile; ties keep the lowest row, since only a
            // strictly larger count replaces it: counts 3, 5, 5 pick the first 5.
            var yWidest = -1;
            var widestTileCount = 0;

            for (int y = min.y; y <= max.y; y++) {
                var tileCount = 0;
                for (int x = min.x; x <= max.x; x++) {
                    var tile = grid.GetTile(x, y);
                    if (tile == null) {
                        continue;
                    }

                    if (tile.Zone != zone) {
                        continue;
                    }

                    tileCount++;
                }

                if (tileCount > widestTileCount) {
                    widestTileCount = tileCount;
                    yWidest = y;
                }

                yield return null;
            }

            RemakeLabelBounds(grid, yWidest);
        }

        private void RemakeLabelBounds(TileGrid grid, int y) {
            var min = zone.MinimumBounds;
            var max = zone.MaximumBounds;

            var labelBounds = zone.LabelBounds;
            labelBounds.Empty();

            // Spans from the leftmost to the rightmost zone tile in the row, gaps included: zone
            // tiles at x 2, 3 and 6 give bounds from 2 to 6.
            for (int x = min.x; x <= max.x; x++) {
                var tile = grid.GetTile(x, y);
                if (tile == null) {
                    continue;
                }

                if (tile.Zone != zone) {
                    continue;
                }

                labelBounds.AddToContain(x, y);
            }
        }

        private IEnumerator ExpandBottom(TileGrid grid) {
            var min = zone.LabelBounds.Min;
            while (true) {
                var y = min.y - 1;
                // Grows one row at a time until a row fails the test; ExpandTop below does the
                // same upward.
                if (CanExpandVertically(grid, y)) {
                    zone.LabelBounds.ExpandFromBottom(1);
                }
                else {
                    break;
                }
                yield return null;
            }
        }

        private IEnumerator ExpandTop(TileGrid grid) {
            var max = zone.LabelBounds.Max;
            while (true) {
                var y = max.y + 1;
                if (CanExpandVertically(grid, y)) {
                    zone.LabelBounds.ExpandFromTop(1);
                }
                else {
                    break;
                }
                yield return null;
            }
        }

        private bool CanExpandVertically(TileGrid grid, int y) {
            var labelBounds = zone.LabelBounds;
            var min = labelBounds.Min;
            var max = labelBounds.Max;

            var foreignZoneCount = 0;
            for (var x = min.x; x <= max.x; x++) {
                var tile = grid.GetTile(x, y);

                // A missing tile, such as past the grid edge, stops expansion at once.
                if (tile == null) {
                    return false;
                }

                if (tile.Zone != zone) {
                    foreignZoneCount++;
                    // One foreign tile is tolerated: over a 4-wide label, a row with one tile of
                    // another zone is accepted, while a row with two stops the growth.
                    if (foreignZoneCount > MAX_NON_ZONE_COUNT_FOR_VERTICAL_EXPANSION) {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
