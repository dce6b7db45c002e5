/*
 * Maps a fixed 210 by 120 board of world coordinates onto a Unity Grid, where world (0,0) is the
 * bottom-left cell. It also builds a flat list of GridCell values for the board. Awake allocates
 * the list, sets the coordinate offset and the size, and registers the instance as the
 * GetWorldGrid query provider. Start fills the list and then dispatches GRID_CELLS_PREPARED.
 * Position lookups turn world coordinates into Grid cells by adding a fixed offset, and turn Grid
 * cells back into world coordinates by subtracting it.
 */
using Unity.Collections;
using UnityEngine;
using Common;

namespace Game
{
    public class WorldGrid : AcademiaComponent
    {
        [SerializeField]
        private Grid grid;

        [SerializeField]
        private int columns = DEFAULT_COLUMNS;

        [SerializeField]
        private int rows = DEFAULT_ROWS;

        /// <summary>
        /// The Grid cell that holds world (0,0). Awake sets it to (-105,-60), which is half of the
        /// default 210 columns and 120 rows. The board therefore covers Grid cells x -105..104 and
        /// y -60..59, centred on the origin.
        /// </summary>
        private Vector2Int gridMinCartesianPosition;

        public const int DEFAULT_COLUMNS = 210;
        public const int DEFAULT_ROWS = 120;

        /// <summary>
        /// Row-major cell list: world (column, row) is stored at index row * columns + column, so
        /// (3,2) is at 2*210+3 = 423. It uses a persistent allocation, so it has to be disposed by
        /// hand.
        /// </summary>
        private NativeList<GridCell> cells;

        private void Awake()
        {
            Assertion.AssertNotNull(grid);

            cells = new NativeList<GridCell>(Allocator.Persistent);
            gridMinCartesianPosition.x = -105;
            gridMinCartesianPosition.y = -60;

            // The size is set from the constants here, so serialized column and row values never
            // reach PrepareCells.
            columns = DEFAULT_COLUMNS;
            rows = DEFAULT_ROWS;

            // Hands back this instance for GetWorldGrid queries; OnDestroy removes the provider
            // again.
            QueryManager.RegisterProvider<GetWorldGrid, WorldGrid>(
            (request) =>
            {
                return this;
            });
        }

        private void Start()
        {
            // By the time Start runs, Awake has already created the list and set the size and
            // offset that PrepareCells depends on.
            PrepareCells();
        }

        private void OnDestroy()
        {
            QueryManager.RemoveProvider<GetWorldGrid>();
            if (cells.IsCreated)
            {
                cells.Dispose();
            }
        }

        private void OnApplicationQuit()
        {
            this.cells.Dispose();
        }

        private void PrepareCells()
        {
            // Clearing first means a second call rebuilds the list instead of adding a second copy
            // of every cell.
            cells.Clear();
            for (int row = 0; row < this.rows; row++)
            {
                for (int column = 0; column < this.columns; column++)
                {
                    GridCell gridCell = CreateGridCell(column, row);
                    cells.Add(ref gridCell);
                }
            }

            // Listeners are told only once every cell exists, so CellCount, GetAt and WorldSize
            // hold their final values from this point on.
            GameSignals.GRID_CELLS_PREPARED.Dispatch();
        }

        /// <summary>
        /// Takes the column and row as world coordinates. The size comes from the Unity Grid, so
        /// every cell has the same width and height.
        /// </summary>
        private GridCell CreateGridCell(int worldX, int worldY)
        {
            Vector3 center = GetTileCenterWorldPosition(worldX, worldY);
            
            Vector3 cellSize = grid.cellSize;
            return new GridCell(new Vector2Int(worldX, worldY), center, cellSize.x, cellSize.y);
        }

        /// <summary>
        /// Adds the offset to get the Grid cell, with z fixed at 0, and asks the Grid for that
        /// cell's centre. It gives the same result as GetCellCenter.
        /// </summary>
        public Vector3 GetTileCenterWorldPosition(int worldX, int worldY)
        {
            Vector2Int worldPosition = new Vector2Int(worldX, worldY);
            Vector2Int cartesianPosition = ConvertToCartesian(worldPosition);
            Vector3Int cartesianCell = new Vector3Int(cartesianPosition.x, cartesianPosition.y, 0);
            return grid.GetCellCenterWorld(cartesianCell);
        }

        /// <summary>
        /// Reverse of GetTileCenterWorldPosition. It snaps the position to its Grid cell and
        /// subtracts the offset, so Grid cell (3,-2) becomes world (108,58). There is no bounds
        /// check, so a point off the board gives coordinates below 0 or at least columns or rows.
        /// </summary>
        public Vector2Int GetWorldCoordinate(Vector3 position)
        {
            Vector3Int cartesianCell = grid.WorldToCell(position);
            return ConvertToWorld(cartesianCell.x, cartesianCell.y);
        }

        public Vector3 GetCellCenter(int worldX, int worldY)
        {
            Vector2Int cartesianCoordinate = ConvertToCartesian(worldX, worldY);

            return grid.GetCellCenterWorld(new Vector3Int(
                cartesianCoordinate.x,
                cartesianCoordinate.y,
                0
            ));
        }

        private Vector2Int ConvertToWorld(int cartesianX, int cartesianY)
        {
            int worldX = cartesianX - this.gridMinCartesianPosition.x;
            int worldY = cartesianY - this.gridMinCartesianPosition.y;

            return new Vector2Int(worldX, worldY);
        }

        private Vector2Int ConvertToCartesian(Vector2Int worldCoordinate)
        {
            return ConvertToCartesian(worldCoordinate.x, worldCoordinate.y);
        }

        private Vector2Int ConvertToCartesian(int worldX, int worldY)
        {
            // Adds the offset: world (0,0) becomes Grid cell (-105,-60), and world (105,60)
            // becomes Grid cell (0,0).
            int cartesianX = worldX + this.gridMinCartesianPosition.x;
            int cartesianY = worldY + this.gridMinCartesianPosition.y;

            return new Vector2Int(cartesianX, cartesianY);
        }

        public int CellCount
        {
            get
            {
                // Returns 0 until PrepareCells has run.
                return this.cells.Length;
            }
        }

        public int Columns
        {
            get
            {
                return this.columns;
            }
        }

        public int Rows
        {
            get
            {
                return this.rows;
            }
        }

        public GridCell GetAt(int index)
        {
            // The index follows the row-major layout described on cells.
            return this.cells[index];
        }

        /// <summary>
        /// Snaps a position to the centre of its Grid cell directly, with no world-coordinate
        /// conversion and no bounds check.
        /// </summary>
        public Vector3 GetCellCenterAtPosition(Vector3 position)
        {
            Vector3Int cartesianCell = grid.WorldToCell(position);
            return grid.GetCellCenterWorld(cartesianCell);
        }

        public Vector2 WorldSize
        {
            get
            {
                // Because the list is row-major, the first entry is world (0,0) and the last is
                // the top-right cell. The span between their outer corners therefore covers the
                // whole board. The list must already be filled.
                GridCell minGridCell = cells[0];
                GridCell maxGridCell = cells[cells.Length - 1];

                Vector3 minWorldPosition = minGridCell.bottomLeftWorldPosition;
                Vector3 maxWorldPosition = maxGridCell.topRightWorldPosition;

                return new Vector2(maxWorldPosition.x - minWorldPosition.x, maxWorldPosition.y - minWorldPosition.y);
            }
        }
    }
}
