// Stand-in for the maker's Common.Resolve<T>: a value with a "resolved" mark, for lazily computed data.
using System.Collections.Generic;

namespace Common
{
    public struct Resolve<T>
    {
        private T value;
        private bool resolved;

        public T Value
        {
            get
            {
                Assertion.Assert(resolved, "Value is not resolved yet");
                return value;
            }
            set => this.value = value;
        }

        public T InternalValue => value;

        public bool Resolved => resolved;

        public bool IsNullOrDefault => EqualityComparer<T>.Default.Equals(value, default);

        public void MarkResolved()
        {
            resolved = true;
        }

        public void UnmarkResolved()
        {
            resolved = false;
        }
    }
}
