// Stand-in for the maker's Common.IdGenerator: hands out increasing ids, the first being the start value.
namespace Common
{
    public class IdGenerator
    {
        private int nextId;

        public IdGenerator(int startingValue)
        {
            nextId = startingValue;
        }

        public int Generate()
        {
            return nextId++;
        }
    }
}
