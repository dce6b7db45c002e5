/*
 * A serializable key/value string pair. The key is fixed at construction, while the value can be
 * changed later, as TileItemStaticData.SetProperty does.
 */
using System;
using UnityEngine;

namespace Game
{
    [Serializable]
    public class Property
    {
        [SerializeField]
        private string key;

        [SerializeField]
        private string value;

        public Property(string key, string value)
        {
            this.key = key;
            this.value = value;
        }

        public string Key => key;

        public string Value
        {
            get => value;
            set => this.value = value;
        }
    }
}
