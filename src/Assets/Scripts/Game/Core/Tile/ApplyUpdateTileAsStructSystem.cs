using Common;
using CommonEcs;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;

namespace Game
{
    /// <summary>
    /// Must run before DestroyUpdateTileAsStructSystem, which deletes these requests, and after
    /// Grid2dSystem so the grid wrapper can map positions to cell entities.
    /// </summary>
    [UpdateBefore(typeof(DestroyUpdateTileAsStructSystem))]
    [UpdateAfter(typeof(Grid2dSystem))]
    public class ApplyUpdateTileAsStructSystem : JobComponentSystem
    {
        private EntityQuery query;
        private Grid2dSystem gridSystem;
        private ComponentDataFromEntity<TileAsStruct> allTiles;

        protected override void OnCreate()
        {
            query = GetEntityQuery(ComponentType.ReadOnly<UpdateTileAsStruct>());
            gridSystem = World.GetOrCreateSystem<Grid2dSystem>();
        }

        protected override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // Refetched every update because a lookup is only valid for the frame it was taken in.
            allTiles = GetComponentDataFromEntity<TileAsStruct>();

            UpdateTilesJob job = new UpdateTilesJob
            {
                allTiles = allTiles,
                grid = gridSystem.GridWrapper,
                chunks = query.CreateArchetypeChunkArray(Allocator.TempJob),
                updateTileType = GetComponentTypeHandle<UpdateTileAsStruct>(false)
            };

            // This is a single-threaded IJob, so when several requests target one cell they apply
            // in chunk order and the last one wins.
            return job.Schedule(inputDeps);
        }

        [BurstCompile]
        private struct UpdateTilesJob : IJob
        {
            public ComponentDataFromEntity<TileAsStruct> allTiles;
            [ReadOnly] public GridWrapper grid;

            [ReadOnly]
            [DeallocateOnJobCompletion]
            public NativeArray<ArchetypeChunk> chunks;

            [ReadOnly] public ComponentTypeHandle<UpdateTileAsStruct> updateTileType;

            public void Execute()
            {
                for (int i = 0; i < chunks.Length; i++)
                {
                    Process(chunks[i]);
                }
            }

            private void Process(ArchetypeChunk chunk)
            {
                NativeArray<UpdateTileAsStruct> updateTileChunk = chunk.GetNativeArray(updateTileType);

                for (int i = 0; i < chunk.Count; i++)
                {
                    UpdateTileAsStruct component = updateTileChunk[i];
                    Maybe<Entity> maybeEntity = grid.GetCellEntity(component.position.x, component.position.y);
                    if (!maybeEntity.HasValue)
                    {
                        // Positions with no cell entity are skipped.
                        continue;
                    }

                    // Replaces the whole tile component, including its own position field, with
                    // the request's value.
                    allTiles[maybeEntity.Value] = component.tileValue;
                }
            }
        }
    }
}
