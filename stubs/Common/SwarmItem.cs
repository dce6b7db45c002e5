// Stand-in for the maker's Common.SwarmItem: a pooled instance that knows its PrefabManager and prefab name.
using UnityEngine;

namespace Common
{
    public class SwarmItem : MonoBehaviour
    {
        private PrefabManager manager;
        private string prefabName;

        internal void Init(PrefabManager manager, string prefabName)
        {
            this.manager = manager;
            this.prefabName = prefabName;
        }

        public void Recycle()
        {
            manager.Recycle(this, prefabName);
        }
    }
}
