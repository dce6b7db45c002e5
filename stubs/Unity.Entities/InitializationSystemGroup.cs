// Stand-in for Unity.Entities' InitializationSystemGroup: its systems update first in a frame.
namespace Unity.Entities
{
    public class InitializationSystemGroup
    {
    }
}
