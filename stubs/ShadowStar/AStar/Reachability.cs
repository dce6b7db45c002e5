// Stand-in for ShadowStar's ShadowStar.AStar.Reachability<T>: which positions and steps a search may use, and a step's weight.
namespace ShadowStar.AStar
{
    public interface Reachability<T>
    {
        bool IsReachable(T position);

        bool IsReachable(T from, T to);

        float GetWeight(T from, T to);
    }
}
