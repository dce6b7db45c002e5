// Stand-in for Unity.Entities' PresentationSystemGroup: its systems update last in a frame.
namespace Unity.Entities
{
    public class PresentationSystemGroup
    {
    }
}
