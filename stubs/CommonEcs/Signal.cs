// Stand-in for the maker's CommonEcs.Signal: tags an entity as a signal; DestroySignalsSystem destroys it after every system has seen it once.
using Unity.Entities;

namespace CommonEcs
{
    public struct Signal : IComponentData
    {
    }
}
