// Stand-in for the maker's Common.SimpleList<T>: a growable array whose buffer is exposed.
using System;
using System.Collections.Generic;

namespace Common
{
    public class SimpleList<T>
    {
        private T[] buffer;
        private int count;

        public SimpleList() : this(4)
        {
        }

        public SimpleList(int capacity)
        {
            buffer = new T[capacity < 1 ? 1 : capacity];
        }

        public void Add(T item)
        {
            if (count == buffer.Length)
            {
                Array.Resize(ref buffer, buffer.Length * 2);
            }

            buffer[count] = item;
            ++count;
        }

        public void Clear()
        {
            Array.Clear(buffer, 0, count);
            count = 0;
        }

        public bool Contains(T item)
        {
            return Array.IndexOf(buffer, item, 0, count) >= 0;
        }

        public void InsertionSort(Comparison<T> comparison)
        {
            for (int i = 1; i < count; ++i)
            {
                T current = buffer[i];
                int j = i - 1;
                while (j >= 0 && comparison(buffer[j], current) > 0)
                {
                    buffer[j + 1] = buffer[j];
                    --j;
                }

                buffer[j + 1] = current;
            }
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }

                return buffer[index];
            }
            set
            {
                if (index < 0 || index >= count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }

                buffer[index] = value;
            }
        }

        public int Count => count;

        public T[] Buffer => buffer;

        public IReadOnlyList<T> AsReadOnly => new ArraySegment<T>(buffer, 0, count);
    }
}
