// Stand-in for the maker's Common.Option<T>: a value that may be absent, read through matcher structs.
namespace Common
{
    public readonly struct Option<T> where T : class
    {
        public static readonly Option<T> NONE = new Option<T>();

        private readonly T value;
        private readonly bool hasValue;

        private Option(T value)
        {
            this.value = value;
            hasValue = true;
        }

        public static Option<T> Some(T value)
        {
            return new Option<T>(value);
        }

        public void Match<TMatcher>(TMatcher matcher) where TMatcher : struct, IOptionMatcher<T>
        {
            if (hasValue)
            {
                matcher.OnSome(value);
            }
            else
            {
                matcher.OnNone();
            }
        }

        public TResult MatchExplicit<TMatcher, TResult>(TMatcher matcher) where TMatcher : struct, IFuncOptionMatcher<T, TResult>
        {
            return hasValue ? matcher.OnSome(value) : matcher.OnNone();
        }
    }
}
