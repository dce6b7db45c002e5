// Stand-in for the maker's Common.DataClassPool<T>: a component holding a serialized list of data items, found by id.
using System.Collections.Generic;
using UnityEngine;

namespace Common
{
    public class DataClassPool<T> : MonoBehaviour where T : Identifiable
    {
        [SerializeField]
        private List<T> dataList = new List<T>();

        private readonly Dictionary<string, T> map = new Dictionary<string, T>();

        public virtual void Awake()
        {
            map.Clear();
            for (int i = 0; i < dataList.Count; ++i)
            {
                map[dataList[i].Id] = dataList[i];
            }
        }

        public T Find(string id)
        {
            map.TryGetValue(id, out T data);
            return data;
        }
    }
}
