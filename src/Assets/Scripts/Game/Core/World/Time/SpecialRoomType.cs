/*
 * Fixed set of ten special room kinds. Each pairs a ZoneType with an upkeep game variable that
 * holds a yearly cost. Convert and TryConvert map a zone id string to one of these entries by
 * scanning ALL in order. DailyUpkeep turns the yearly value into a daily one using the DaysPerYear
 * variable. Equality and hashing depend only on the zone type, so two values that share a zone
 * type are equal.
 */
using Common;

namespace Game
{
    public struct SpecialRoomType : System.IEquatable<SpecialRoomType>
    {
        /// <summary>
        /// Read each time DailyUpkeep is used. It is declared before the instances, and static
        /// initialisers run in the order written.
        /// </summary>
        private static readonly IntGameVariable DAYS_PER_YEAR =
            new IntGameVariable("DaysPerYear");

        public static readonly SpecialRoomType COMPUTER_LAB =
            new SpecialRoomType(ZoneType.COMPUTER_LAB, "ComputerLabUpkeep");

        public static readonly SpecialRoomType SCIENCE_LAB =
            new SpecialRoomType(ZoneType.SCIENCE_LAB, "ScienceLabUpkeep");

        public static readonly SpecialRoomType LIBRARY =
            new SpecialRoomType(ZoneType.LIBRARY, "LibraryUpkeep");

        public static readonly SpecialRoomType ART_ROOM =
            new SpecialRoomType(ZoneType.ART_ROOM, "ArtRoomUpkeep");

        public static readonly SpecialRoomType MUSIC_ROOM =
            new SpecialRoomType(ZoneType.MUSIC_ROOM, "MusicRoomUpkeep");

        public static readonly SpecialRoomType COURT =
            new SpecialRoomType(ZoneType.COURT, "CourtUpkeep");

        public static readonly SpecialRoomType OVAL_TRACK =
            new SpecialRoomType(ZoneType.OVAL_TRACK, "OvalTrackUpkeep");

        public static readonly SpecialRoomType POOL =
            new SpecialRoomType(ZoneType.POOL, "PoolUpkeep");

        public static readonly SpecialRoomType AV_ROOM =
            new SpecialRoomType(ZoneType.AV_ROOM, "AVRoomUpkeep");

        public static readonly SpecialRoomType FIELD =
            new SpecialRoomType(ZoneType.FIELD, "FieldUpkeep");

        /// <summary>
        /// Static initialisers run in the order written, so this array has to stay below the ten
        /// fields it lists. If it came first, it would copy their default values, with a null zone
        /// type.
        /// </summary>
        public static readonly SpecialRoomType[] ALL = {
            COMPUTER_LAB,
            SCIENCE_LAB,
            LIBRARY,
            ART_ROOM,
            MUSIC_ROOM,
            COURT,
            OVAL_TRACK,
            POOL,
            AV_ROOM,
            FIELD
        };

        /// <summary>
        /// Throws on an unknown id. TryConvert does the same search without throwing.
        /// </summary>
        public static SpecialRoomType Convert(string zoneType)
        {
            for (int i = 0; i < ALL.Length; i++)
            {
                if (ALL[i].zoneType.Id.EqualsFast(zoneType))
                {
                    return ALL[i];
                }
            }

            throw new System.Exception("Can't convert to SpecialRoomType " + zoneType);
        }

        public static bool TryConvert(string zoneType, out SpecialRoomType roomType)
        {
            for (int i = 0; i < ALL.Length; i++) {
                if (ALL[i].zoneType.Id.EqualsFast(zoneType))
                {
                    roomType = ALL[i];
                    return true;
                }
            }

            // On failure the out value is default(SpecialRoomType), whose zone type is null.
            roomType = default;
            return false;
        }

        private readonly ZoneType zoneType;
        private readonly IntGameVariable annualUpkeep;        

        private SpecialRoomType(ZoneType zoneType, string upkeepGameVariable)
        {
            this.zoneType = zoneType;
            annualUpkeep = new IntGameVariable(upkeepGameVariable);
        }
        
        public ZoneType ZoneType => zoneType;

        /// <summary>
        /// Integer division drops the remainder: 3650 a year over 365 days gives 10, and 1000 gives
        /// 2. A DaysPerYear of 0 throws DivideByZeroException.
        /// </summary>
        public int DailyUpkeep => annualUpkeep.Value / DAYS_PER_YEAR.Value;
        
        public bool Equals(SpecialRoomType other)
        {
            // Compares only the zone type, through object.Equals, so two default values with null
            // zone types are equal.
            return Equals(zoneType, other.zoneType);
        }

        public override bool Equals(object obj)
        {
            return obj is SpecialRoomType type && Equals(type);
        }

        public override int GetHashCode()
        {
            // A default value hashes to 0, which matches its null zone type.
            return zoneType != null ? zoneType.GetHashCode() : 0;
        }

        public static bool operator ==(SpecialRoomType left, SpecialRoomType right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(SpecialRoomType left, SpecialRoomType right)
        {
            return !left.Equals(right);
        }
    }
}
