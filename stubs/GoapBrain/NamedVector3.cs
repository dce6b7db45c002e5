// Stand-in for GoapBrain's GoapBrain.NamedVector3: a named Vector3 variable of an agent.
using UnityEngine;

namespace GoapBrain
{
    public class NamedVector3
    {
        public Vector3 Value { get; set; }
    }
}
