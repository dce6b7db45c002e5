// Stand-in for Unity.Jobs' JobHandle: jobs run at once when scheduled, so a handle is always complete.
namespace Unity.Jobs
{
    public struct JobHandle
    {
    }
}
