// Stand-in for Unity's UnityEngine.MonoBehaviour: Awake/OnEnable/Start/Update/OnDisable/OnDestroy as Unity calls them.
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        internal bool Running => !destroyed && awoken && enabled && gameObject.activeInHierarchy;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                SendMessage(this, "Awake");
            }

            if (!destroyed && enabled)
            {
                SendMessage(this, "OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (awoken && enabled)
            {
                SendMessage(this, "OnDisable");
            }
        }

        internal void SendDestroy()
        {
            if (awoken)
            {
                SendMessage(this, "OnDestroy");
            }
        }

        internal override void OnEnabledChanged()
        {
            if (!awoken || destroyed || !gameObject.activeInHierarchy)
            {
                return;
            }

            SendMessage(this, enabled ? "OnEnable" : "OnDisable");
        }
    }
}
