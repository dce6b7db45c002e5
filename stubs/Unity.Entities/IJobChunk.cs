// Stand-in for Unity.Entities' IJobChunk: a job run once per chunk of a query.
namespace Unity.Entities
{
    public interface IJobChunk
    {
        void Execute(ArchetypeChunk chunk, int chunkIndex, int firstEntityIndex);
    }
}
