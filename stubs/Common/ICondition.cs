// Stand-in for the maker's Common.ICondition<T>: a test on an item.
namespace Common
{
    public interface ICondition<in T>
    {
        bool IsMet(T item);
    }
}
