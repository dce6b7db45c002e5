// Stand-in for the maker's Common.Pool<T>: recycles instances made with new T().
using System.Collections.Generic;

namespace Common
{
    public class Pool<T> where T : class, new()
    {
        private readonly Stack<T> inactive = new Stack<T>();

        public T Request()
        {
            return inactive.Count > 0 ? inactive.Pop() : new T();
        }

        public void Recycle(T instance)
        {
            inactive.Push(instance);
        }
    }
}
