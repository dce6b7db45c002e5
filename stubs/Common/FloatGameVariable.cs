// Stand-in for the maker's Common.FloatGameVariable: a float read by name from StreamingAssets/GameVariables.xml.
using System.Globalization;

namespace Common
{
    public class FloatGameVariable
    {
        private readonly string name;

        public FloatGameVariable(string name)
        {
            this.name = name;
        }

        public float Value => float.Parse(GameVariables.GetValue(name, "float"), CultureInfo.InvariantCulture);
    }
}
