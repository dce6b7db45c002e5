// Stand-in for Unity's UnityEngine.CreateAssetMenuAttribute (editor menu marker only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }
}
