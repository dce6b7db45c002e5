/*
 * Applies MarkRoomLabel requests to grid cell entities during presentation. When the grid entity
 * query has a value, it schedules a Burst chunk job over entities having both Signal and
 * MarkRoomLabel. For each request the job finds the cell entity at the request's tile position
 * through Grid2dSystem's GridWrapper and overwrites that entity's RoomLabel with the request's
 * label and timestamp; requests whose position has no cell are skipped.
 */
using CommonEcs;
using Unity.Burst;
using Unity.Collections;
using Unity.Entities;
using Unity.Jobs;

namespace Game
{
    [UpdateInGroup(typeof(PresentationSystemGroup))]
    public class MarkRoomHandlerSystem : JobComponentSystem
    {
        private EntityQuery signalQuery;

        private ComponentTypeHandle<MarkRoomLabel> markRoomType;
        private ComponentDataFromEntity<RoomLabel> allRoomLabels;
        private Grid2dSystem gridSystem;

        protected override void OnCreate()
        {
            signalQuery = GetEntityQuery(ComponentType.ReadOnly<Signal>(),
                ComponentType.ReadOnly<MarkRoomLabel>());
            gridSystem = World.GetOrCreateSystem<Grid2dSystem>();
        }

        protected override JobHandle OnUpdate(JobHandle inputDeps)
        {
            // Without a grid entity no job is scheduled and the input dependency is returned
            // unchanged.
            var maybeGridEntity = GameQueries.GET_GRID_ENTITY.Execute();
            if (!maybeGridEntity.HasValue)
            {
                return inputDeps;
            }

            // Lookups and type handles are fetched each update because they are only valid for the
            // frame in which they were taken.
            allRoomLabels = GetComponentDataFromEntity<RoomLabel>();
            markRoomType = GetComponentTypeHandle<MarkRoomLabel>();

            Job job = new Job
            {
                markRoomType = markRoomType,
                grid = gridSystem.GridWrapper,
                allRoomLabels = allRoomLabels
            };

            return job.Schedule(signalQuery, inputDeps);
        }

        [BurstCompile]
        private struct Job : IJobChunk
        {
            public ComponentTypeHandle<MarkRoomLabel> markRoomType;

            /// <summary>
            /// Writes go to cell entities found through the grid rather than the chunk's own
            /// entities, which the parallel-for restriction would reject.
            /// </summary>
            [NativeDisableParallelForRestriction]
            public ComponentDataFromEntity<RoomLabel> allRoomLabels;

            [ReadOnly] public GridWrapper grid;

            public void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex)
            {
                NativeArray<MarkRoomLabel> markRoomChunk = chunk.GetNativeArray(markRoomType);

                for (int i = 0; i < markRoomChunk.Length; i++)
                {
                    Process(ref markRoomChunk, i);
                }
            }

            private void Process(ref NativeArray<MarkRoomLabel> markRooms, int index)
            {
                MarkRoomLabel markRoom = markRooms[index];

                // The integer tile position stored in the request is what is passed here.
                var maybeEntity = grid.GetCellEntityAtWorld(markRoom.tilePosition);
                if (!maybeEntity.HasValue)
                {
                    return;
                }

                // The whole RoomLabel is replaced, timestamp included, without comparing against
                // the value already on the entity.
                allRoomLabels[maybeEntity.Value] = new RoomLabel(markRoom.label, markRoom.timestamp);
            }
        }
    }
}
