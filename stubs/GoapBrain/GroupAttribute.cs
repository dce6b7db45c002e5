// Stand-in for GoapBrain's GoapBrain.GroupAttribute: the editor group an action is listed under.
using System;

namespace GoapBrain
{
    [AttributeUsage(AttributeTargets.Class)]
    public class GroupAttribute : Attribute
    {
        public GroupAttribute(string name)
        {
        }
    }
}
