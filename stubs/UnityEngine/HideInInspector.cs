// Stand-in for Unity's UnityEngine.HideInInspector attribute (marker only).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
