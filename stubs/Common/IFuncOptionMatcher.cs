// Stand-in for the maker's Common.IFuncOptionMatcher<T, TResult>: what Option<T>.MatchExplicit calls.
namespace Common
{
    public interface IFuncOptionMatcher<in T, out TResult>
    {
        TResult OnSome(T value);

        TResult OnNone();
    }
}
