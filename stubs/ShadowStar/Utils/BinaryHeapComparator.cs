// Stand-in for ShadowStar's ShadowStar.Utils.BinaryHeapComparator<T>: the ordering a binary heap uses.
namespace ShadowStar.Utils
{
    public interface BinaryHeapComparator<T>
    {
        bool LesserThan(T a, T b);
    }
}
