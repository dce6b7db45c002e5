// Stand-in for Unity.Collections' NativeList<T>: a growable list on the managed heap.
using System.Collections.Generic;

namespace Unity.Collections
{
    public struct NativeList<T> where T : struct
    {
        private List<T> list;

        public NativeList(Allocator allocator)
        {
            list = new List<T>();
        }

        public bool IsCreated => list != null;

        public int Length => list.Count;

        /// <summary>
        /// Read-only here; Unity's NativeList indexer also has a setter.
        /// </summary>
        public T this[int index] => list[index];

        public void Add(ref T value)
        {
            list.Add(value);
        }

        public void Clear()
        {
            list.Clear();
        }

        public void Dispose()
        {
            list = null;
        }
    }
}
