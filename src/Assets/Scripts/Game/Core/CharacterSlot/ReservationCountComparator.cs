/*
 * Orders slots by reservation count, fewer first, for a binary heap. A single shared instance is
 * created lazily on first access.
 */
using ShadowStar.Utils;

namespace Game {
  public class ReservationCountComparator : BinaryHeapComparator<CharacterSlot> {
    private static BinaryHeapComparator<CharacterSlot> ONLY_INSTANCE;

    private ReservationCountComparator() { }

    public bool IsSameInstance(CharacterSlot a, CharacterSlot b) {
      return a == b;
    }

    public bool LesserThan(CharacterSlot a, CharacterSlot b) {
      return a.ReservationCount < b.ReservationCount;
    }

    public static BinaryHeapComparator<CharacterSlot> Instance {
      get {
        if (ONLY_INSTANCE == null) {
          ONLY_INSTANCE = new ReservationCountComparator();
        }
        return ONLY_INSTANCE;
      }
    }
  }
}
