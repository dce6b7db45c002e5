// Stand-in for ShadowStar's ShadowStar.AStar.Link: an edge between two graph nodes that may be closed.
namespace ShadowStar.AStar
{
    public interface Link
    {
        bool IsReachable();
    }
}
