// Stand-in for GoapBrain's GoapBrain.EditorHintAttribute: how the editor shows an action's variable.
using System;

namespace GoapBrain
{
    [AttributeUsage(AttributeTargets.Property)]
    public class EditorHintAttribute : Attribute
    {
        public EditorHintAttribute(string hint)
        {
        }
    }
}
