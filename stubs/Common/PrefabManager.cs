// Stand-in for the maker's Common.PrefabManager: pools instances made by named factories that the host registers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class PrefabManager : MonoBehaviour
    {
        private readonly Dictionary<string, Func<GameObject>> factories = new Dictionary<string, Func<GameObject>>();
        private readonly Dictionary<string, Stack<SwarmItem>> inactiveItems = new Dictionary<string, Stack<SwarmItem>>();

        public void AddFactory(string prefabName, Func<GameObject> factory)
        {
            factories[prefabName] = factory;
            inactiveItems[prefabName] = new Stack<SwarmItem>();
        }

        public GameObject Request(string prefabName)
        {
            if (!factories.TryGetValue(prefabName, out Func<GameObject> factory))
            {
                throw new KeyNotFoundException("PrefabManager " + name + " has no prefab named " + prefabName);
            }

            Stack<SwarmItem> inactive = inactiveItems[prefabName];
            if (inactive.Count > 0)
            {
                SwarmItem recycled = inactive.Pop();
                recycled.gameObject.SetActive(true);
                return recycled.gameObject;
            }

            GameObject instance = factory();
            SwarmItem item = instance.GetComponent<SwarmItem>();
            if (item == null)
            {
                item = instance.AddComponent<SwarmItem>();
            }

            item.Init(this, prefabName);
            instance.SetActive(true);

            return instance;
        }

        internal void Recycle(SwarmItem item, string prefabName)
        {
            item.gameObject.SetActive(false);
            inactiveItems[prefabName].Push(item);
        }
    }
}
