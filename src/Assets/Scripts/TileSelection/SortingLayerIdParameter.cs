/*
 * Immutable wrapper passing a single sorting layer id as a parameter.
 */
namespace Game
{
    public readonly struct SortingLayerIdParameter
    {
        public readonly int id;

        public SortingLayerIdParameter(int id)
        {
            this.id = id;
        }
    }
}
