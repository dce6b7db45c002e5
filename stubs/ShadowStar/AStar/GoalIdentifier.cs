// Stand-in for ShadowStar's ShadowStar.AStar.GoalIdentifier<T>: says whether a position ends the search.
namespace ShadowStar.AStar
{
    public interface GoalIdentifier<T>
    {
        bool IsGoal(T position);
    }
}
