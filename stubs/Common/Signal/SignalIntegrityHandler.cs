// Stand-in for the maker's Common.Signal.SignalIntegrityHandler: a component that adds signal listeners and removes them all when it is destroyed.
using System.Collections.Generic;
using UnityEngine;

namespace Common.Signal
{
    public class SignalIntegrityHandler : MonoBehaviour
    {
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> entries = new List<KeyValuePair<Signal, Signal.SignalListener>>();

        public void Add(Signal signal, Signal.SignalListener listener)
        {
            signal.AddListener(listener);
            entries.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        private void OnDestroy()
        {
            for (int i = 0; i < entries.Count; ++i)
            {
                entries[i].Key.RemoveListener(entries[i].Value);
            }

            entries.Clear();
        }
    }
}
