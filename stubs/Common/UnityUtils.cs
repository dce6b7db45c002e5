// Stand-in for the maker's Common.UnityUtils: required component look-ups that fail loudly.
using System;
using UnityEngine;

namespace Common
{
    public static class UnityUtils
    {
        public static T GetRequiredComponent<T>(string gameObjectName) where T : Component
        {
            GameObject gameObject = GameObject.Find(gameObjectName);
            if (gameObject == null)
            {
                throw new InvalidOperationException("No GameObject named " + gameObjectName);
            }

            return GetRequiredComponent<T>(gameObject.transform);
        }

        public static T GetRequiredComponent<T>(this Component self) where T : Component
        {
            T component = self.GetComponent<T>();
            if (component == null)
            {
                throw new InvalidOperationException(self.name + " has no " + typeof(T).Name);
            }

            return component;
        }
    }
}
