/*
 * Mirrors the managed tile grid into ECS. When the tile grid signals that it is ready, it creates
 * a grid entity holding a Grid2D and a buffer of one cell entity per tile, then exposes that
 * entity through the GET_GRID_ENTITY query. Later object and zone signals only queue the
 * coordinates of affected tiles. Update drains that queue at a capped rate, reads each tile's
 * current blocker, staff-only and gender state, and emits an UpdateTileAsStruct entity carrying
 * it.
 */
using System.Collections.Generic;
using CommonEcs;
using Common;
using Common.Signal;
using Unity.Entities;
using Unity.Mathematics;
using UnityEngine;
using Grid2D = CommonEcs.Grid2D;
using int2 = Unity.Mathematics.int2;

namespace Game {
    /// <summary>
    /// This handler will watch for each tile updates. Each update creates an UpdateTileAsStruct entity
    /// that carries the tile's TileAsStruct data.
    /// </summary>
    public class TileAsStructGridHandler: SignalHandlerAcademiaComponent {
        // Making a Queue of dirty tiles to update the Grid2D component in a "smooth" way
        private readonly Queue<int2> dirtyTilesQueue = new Queue<int2>(1000);
        
        [SerializeField]
        private TileGrid grid;
        
        private World world;
        
        /// <summary>
        /// Set only after PopulateGridCells has built every cell and its buffer, so the
        /// GET_GRID_ENTITY provider never returns an entity without cells.
        /// </summary>
        private Maybe<Entity> gridEntity;
        /// <summary>
        /// Caps how many queued tiles become update entities in one frame; for example 120 queued
        /// positions are drained over three frames as 50, 50 and 20.
        /// </summary>
        private const int COPIES_PER_FRAME = 50;

        protected override void Awake() {
            base.Awake();
            world = World.DefaultGameObjectInjectionWorld;
            
            AddSignalListener(GameSignals.TILE_GRID_INITIALIZATION_DONE, PopulateGridCells);
            AddSignalListener(GameSignals.OBJECT_ADDED, OnObjectChanged);
            AddSignalListener(GameSignals.OBJECT_REMOVED, OnObjectChanged);
            AddSignalListener(GameSignals.DOOR_FLAG_CHANGED, OnObjectChanged);
            AddSignalListener(GameSignals.ZONE_CREATED, OnZoneChanged);
            AddSignalListener(GameSignals.ZONE_REMOVED, OnZoneChanged);
            AddSignalListener(GameSignals.ZONE_MERGED, OnZoneChanged);
            
            // The lambda reads the field each time the query runs, so it returns the populated
            // grid entity rather than the value held at registration.
            GameQueries.GET_GRID_ENTITY.RegisterProvider(_ => gridEntity);
        }

        private void PopulateGridCells(ISignalParameters parameters) {
            var em = world.EntityManager;
            var newGridEntity = em.CreateEntity();
            // Bounds span the whole tile grid; a 10 by 8 grid gives coordinates from (0,0) to
            // (9,7).
            var gridInfo = new Grid2D(grid.ColumnCount, grid.RowCount);
            gridInfo.minCoordinate = new int2(0, 0);
            gridInfo.maxCoordinte = new int2(grid.ColumnCount - 1, grid.RowCount - 1);
            em.AddComponentData(newGridEntity, gridInfo);
            
            PrepareCells(newGridEntity);
            gridEntity = new Maybe<Entity>(newGridEntity);
        }
        
        private void PrepareCells(Entity gridEntity) {
            var cols = grid.ColumnCount;
            var rows = grid.RowCount;
            
            var entities = new Entity[cols * rows];
            
            for (int row = 0; row < rows; row++) {
                for (int col = 0; col < cols; col++) {
                    // Row-major index, the same layout TileGrid.GetTile uses: with 10 columns,
                    // cell (3,2) gets index 23, so array slot i holds the cell for tile index i.
                    var index = row * cols + col;
                    var cellCoordinate = new int2(col, row);
                    entities[index] = CreateCellEntity(gridEntity, cellCoordinate, index);
                }
            }
            
            // The buffer is filled only after all cells exist and in index order, which keeps each
            // buffer position equal to its cell's Cell2D index.
            var buffer = world.EntityManager.AddBuffer<EntityBufferElement>(gridEntity);
            for (int i = 0; i < entities.Length; i++) {
                buffer.Add(new EntityBufferElement(entities[i]));
            }
        }
        
        private Entity CreateCellEntity(Entity gridEntity, int2 gridCoordinate, int index) {
            var em = world.EntityManager;
            // Each cell gets a Cell2D pointing back to the grid entity, a TileAsStruct holding
            // only its position, and a default RoomLabel; real tile state arrives later through
            // UpdateTileAsStruct entities.
            var cell = em.CreateEntity(typeof(Cell2D), typeof(TileAsStruct), typeof(RoomLabel));
            var cell2D = new Cell2D(gridEntity, gridCoordinate, gridCoordinate, index, new float3());
            em.SetComponentData(cell, cell2D);
            em.SetComponentData(cell, new TileAsStruct { position = gridCoordinate });
            return cell;
        }
        
        private void OnObjectChanged(ISignalParameters parameters) {
            var objectData = parameters.GetParameter("ObjectData") as ObjectData;
            if (objectData != null) {
                if (objectData.IsTask) {
                    return; // worker task doesn't affect tile data
                }
                EnqueueDirtyTiles(objectData);
            }
        }

        private void EnqueueDirtyTiles(ObjectData objectData) {
            var minPos = objectData.MinPos;
            var rotatedLayout = objectData.RotatedLayout;
            for (int x = 0; x < rotatedLayout.Width; ++x) {
                for (int y = 0; y < rotatedLayout.Height; ++y) {
                    var flag = rotatedLayout.GetFlagValue(x, y);
                    // Only occupied layout cells mark a tile dirty; a 2 by 2 object at MinPos
                    // (5,3) with one unoccupied corner queues three tiles.
                    if (!TileItemLayout.ContainsOccupyItem(flag)) {
                        continue;
                    }
                    EnqueueDirtyTile(new int2(minPos.x + x, minPos.y + y));
                }
            }
        }
        
        private void OnZoneChanged(ISignalParameters parameters) {
            var zone = parameters.GetParameter("Zone") as Zone;
            if (zone != null) {
                var positions = zone.Positions;
                foreach (var position in positions) {
                    EnqueueDirtyTile(new int2(position.x, position.y));
                }
            }
        }

        /// <summary>
        /// Nothing is deduplicated: a position queued twice produces two update entities, each
        /// built from the tile state at dequeue time.
        /// </summary>
        private void EnqueueDirtyTile(int2 position) {
            dirtyTilesQueue.Enqueue(position);
        }

        private void Update() {
            var frameCounterCopy = 0;
            while (dirtyTilesQueue.Count > 0 && frameCounterCopy < COPIES_PER_FRAME) {
                CreateUpdateEntity();
                frameCounterCopy++;
            }
        }

        private void CreateUpdateEntity() {
            var position = dirtyTilesQueue.Dequeue();
            // Tile state is read when the entry is dequeued, not when it was queued, so each
            // update reflects every change made before this frame.
            var tile = grid.GetTile(position.x, position.y);

            byte flags = 0;
            if (tile.HasPhysicalBlocker) {
                flags |= TileAsStruct.HAS_PHYSICAL_BLOCKER;
            }
            if (tile.HasStudentBlocker) {
                flags |= TileAsStruct.HAS_STUDENT_BLOCKER;
            }

            // A tile without a zone counts as not staff-only and, below, gets the gender index of
            // Gender.ANY.
            if (tile.Zone?.StaffOnly ?? false) {
                flags |= TileAsStruct.STAFF_ONLY;
            }
            
            var tileAsStruct = new TileAsStruct {
                position = position,
                zoneGenderIndex = tile.Zone?.GenderIndex ?? Gender.ANY.Index,
                flags = flags
            };
            // The change is handed off as its own entity; this component never writes the cell's
            // TileAsStruct after creating it.
            var entity = world.EntityManager.CreateEntity(typeof(UpdateTileAsStruct));
            world.EntityManager.SetComponentData(entity, new UpdateTileAsStruct(position, tileAsStruct));
        }
    }
}
