// Stand-in for the maker's Common.IOptionMatcher<T>: what Option<T>.Match calls.
namespace Common
{
    public interface IOptionMatcher<in T>
    {
        void OnSome(T value);

        void OnNone();
    }
}
