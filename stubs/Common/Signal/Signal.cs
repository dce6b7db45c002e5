// Stand-in for the maker's Common.Signal.Signal: a named event with parameters, dispatched to its listeners.
using System.Collections.Generic;

namespace Common.Signal
{
    public class Signal : ISignalParameters
    {
        public delegate void SignalListener(ISignalParameters parameters);

        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        private readonly List<SignalListener> listeners = new List<SignalListener>();

        public Signal(string name)
        {
        }

        public void AddParameter(string key, object value)
        {
            parameters[key] = value;
        }

        public object GetParameter(string key)
        {
            parameters.TryGetValue(key, out object value);
            return value;
        }

        public bool HasParameter(string key)
        {
            return parameters.ContainsKey(key);
        }

        public void ClearParameters()
        {
            parameters.Clear();
        }

        public void AddListener(SignalListener listener)
        {
            listeners.Add(listener);
        }

        public void RemoveListener(SignalListener listener)
        {
            listeners.Remove(listener);
        }

        public void Dispatch()
        {
            // A copy, so that listeners may add or remove listeners while being called.
            SignalListener[] current = listeners.ToArray();
            for (int i = 0; i < current.Length; ++i)
            {
                current[i](this);
            }
        }
    }
}
