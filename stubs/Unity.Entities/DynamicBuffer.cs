// Stand-in for Unity.Entities' DynamicBuffer<T>: a view on the list of elements an entity holds.
using System.Collections.Generic;

namespace Unity.Entities
{
    public struct DynamicBuffer<T> where T : struct, IBufferElementData
    {
        private readonly List<T> elements;

        internal DynamicBuffer(List<T> elements)
        {
            this.elements = elements;
        }

        public T this[int index]
        {
            get => elements[index];
            set => elements[index] = value;
        }

        public void Add(T element)
        {
            elements.Add(element);
        }
    }
}
