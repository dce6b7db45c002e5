// Stand-in for the maker's Common.Signal.TypedSignal<T>: an event that carries one value of type T.
using System;
using System.Collections.Generic;

namespace Common.Signal
{
    public class TypedSignal<T>
    {
        private readonly List<Action<T>> listeners = new List<Action<T>>();

        public void AddListener(Action<T> listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(Action<T> listener)
        {
            listeners.Remove(listener);
        }

        public void Dispatch(T parameter)
        {
            // A copy, so that listeners may add or remove listeners while being called.
            Action<T>[] current = listeners.ToArray();
            for (int i = 0; i < current.Length; ++i)
            {
                current[i](parameter);
            }
        }
    }
}
