// Stand-in for the maker's Common.Identifiable: data with a string id.
namespace Common
{
    public interface Identifiable
    {
        string Id { get; }
    }
}
