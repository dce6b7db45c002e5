// Stand-in for Unity's UnityEngine.ScriptableObject: CreateInstance runs Awake and OnEnable.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            T instance = (T)Activator.CreateInstance(typeof(T), true);
            SendMessage(instance, "Awake");
            SendMessage(instance, "OnEnable");
            return instance;
        }
    }
}
