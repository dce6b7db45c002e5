/*
 * Two horizontal facings stored in a byte: LEFT is 0, RIGHT is 1.
 */
namespace Game
{
    public enum HorizontalDirection : byte
    {
        LEFT = 0,
        RIGHT = 1
    }
}
