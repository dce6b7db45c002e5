// Stand-in for Unity's UnityEngine.SerializeField attribute (marker only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
