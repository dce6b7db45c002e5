/*
 * Base component that records each listener it attaches so OnDestroy can detach them all.
 * Serialize and Deserialize do nothing unless overridden.
 */
using System.Collections.Generic;
using System.Xml;
using Common.Signal;
using Common.Xml;

namespace Game
{
    public abstract class SignalHandlerAcademiaComponent : AcademiaComponent, IAcademiaSerializable
    {
        private readonly List<KeyValuePair<Signal, Signal.SignalListener>> listeners = new List<KeyValuePair<Signal, Signal.SignalListener>>();

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Overrides must call this base, or their listeners stay attached after destruction.
        /// </summary>
        protected virtual void OnDestroy()
        {
            for (int i = 0; i < listeners.Count; ++i)
            {
                listeners[i].Key.RemoveListener(listeners[i].Value);
            }

            listeners.Clear();
        }

        /// <summary>
        /// Use this rather than signal.AddListener so the pair is recorded; adding twice records
        /// twice.
        /// </summary>
        protected void AddSignalListener(Signal signal, Signal.SignalListener listener)
        {
            signal.AddListener(listener);
            listeners.Add(new KeyValuePair<Signal, Signal.SignalListener>(signal, listener));
        }

        public virtual void Serialize(XmlWriter writer)
        {
        }

        public virtual void Deserialize(SimpleXmlNode node)
        {
        }
    }
}
