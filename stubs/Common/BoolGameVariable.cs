// Stand-in for the maker's Common.BoolGameVariable: a bool read by name from StreamingAssets/GameVariables.xml.

namespace Common
{
    public class BoolGameVariable
    {
        private readonly string name;

        public BoolGameVariable(string name)
        {
            this.name = name;
        }

        public bool Value => bool.Parse(GameVariables.GetValue(name, "bool"));
    }
}
