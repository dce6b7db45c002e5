// Stand-in for Unity.Entities' JobChunkExtensions: Schedule runs the job over every chunk of the query at once.
using Unity.Collections;
using Unity.Jobs;

namespace Unity.Entities
{
    public static class JobChunkExtensions
    {
        public static JobHandle Schedule<T>(this T jobData, EntityQuery query, JobHandle dependsOn = default) where T : struct, IJobChunk
        {
            var chunks = query.CreateArchetypeChunkArray(Allocator.TempJob);
            var firstEntityIndex = 0;
            for (int i = 0; i < chunks.Length; i++)
            {
                jobData.Execute(chunks[i], i, firstEntityIndex);
                firstEntityIndex += chunks[i].Count;
            }
            return dependsOn;
        }
    }
}
