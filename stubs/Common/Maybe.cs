// Stand-in for the maker's Common.Maybe<T>: a value or nothing.
namespace Common
{
    public readonly struct Maybe<T>
    {
        public static readonly Maybe<T> Nothing = new Maybe<T>();

        private readonly T value;
        private readonly bool hasValue;

        public Maybe(T value)
        {
            this.value = value;
            hasValue = true;
        }

        public bool HasValue => hasValue;

        public bool IsEmpty => !hasValue;

        public T Value => value;
    }
}
