namespace Game
{
    /// <summary>
    /// Fixed set of staff kinds. The constructor is private, so no other instances exist and
    /// reference comparison is enough.
    /// </summary>
    public class StaffType
    {
        public static readonly StaffType TEACHER = new StaffType("Teacher");
        public static readonly StaffType NURSE = new StaffType("Nurse");
        public static readonly StaffType COOK = new StaffType("Cook");

        private StaffType(string id)
        {
        }
    }
}
