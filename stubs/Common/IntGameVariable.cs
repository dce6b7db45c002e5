// Stand-in for the maker's Common.IntGameVariable: an int read by name from StreamingAssets/GameVariables.xml.
using System.Globalization;

namespace Common
{
    public class IntGameVariable
    {
        private readonly string name;

        public IntGameVariable(string name)
        {
            this.name = name;
        }

        public int Value => int.Parse(GameVariables.GetValue(name, "int"), CultureInfo.InvariantCulture);
    }
}
