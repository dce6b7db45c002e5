// Stand-in for the maker's Common.Query.IQueryRequest: the named parameters of a QuerySystem request.
namespace Common.Query
{
    public interface IQueryRequest
    {
        void AddParameter(string key, object value);

        object GetParameter(string key);
    }
}
