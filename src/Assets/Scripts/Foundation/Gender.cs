namespace Game
{
    public class Gender
    {
        public static readonly Gender NONE = new Gender(0);
        public static readonly Gender MALE = new Gender(1);
        public static readonly Gender FEMALE = new Gender(2);
        public static readonly Gender ANY = new Gender(3);

        /// <summary>
        /// Ordered by index so Convert can look a value up by position. Convert throws for values
        /// outside 0 to 3.
        /// </summary>
        private static readonly Gender[] ALL = { NONE, MALE, FEMALE, ANY };

        private readonly int index;

        private Gender(int index)
        {
            this.index = index;
        }

        public int Index => index;

        public static Gender Convert(int index)
        {
            return ALL[index];
        }
    }
}
