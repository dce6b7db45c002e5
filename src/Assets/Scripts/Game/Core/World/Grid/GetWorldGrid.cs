/*
 * An empty struct, so it carries no data and only its type tells it apart.
 */
namespace Game
{
    public readonly struct GetWorldGrid
    {
    }
}
