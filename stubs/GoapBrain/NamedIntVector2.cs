// Stand-in for GoapBrain's GoapBrain.NamedIntVector2: a named IntVector2 variable of an agent (it keeps its own vector).
using Common.Math;

namespace GoapBrain
{
    public class NamedIntVector2
    {
        private readonly IntVector2 value = new IntVector2();

        public IntVector2 Value
        {
            get => value;
            set => this.value.Set(value.x, value.y);
        }
    }
}
