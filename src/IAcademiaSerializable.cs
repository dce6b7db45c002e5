/*
 * Memberless marker interface, implemented by SignalHandlerAcademiaComponent.
 */
namespace Game
{
    public interface IAcademiaSerializable
    {
    }
}
