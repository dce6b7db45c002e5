// Stand-in for Unity.Collections' NativeArray<T>: a fixed-length array on the managed heap.
namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        private readonly T[] array;

        public NativeArray(T[] array, Allocator allocator)
        {
            this.array = array;
        }

        public int Length => array.Length;

        public T this[int index]
        {
            get => array[index];
            set => array[index] = value;
        }
    }
}
