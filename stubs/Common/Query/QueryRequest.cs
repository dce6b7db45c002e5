// Stand-in for the request object of the maker's Common.Query.QuerySystem: the query's name and its parameters.
using System.Collections.Generic;

namespace Common.Query
{
    internal class QueryRequest : IQueryRequest
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public QueryRequest(string queryId)
        {
            QueryId = queryId;
        }

        public string QueryId { get; }

        public void AddParameter(string key, object value)
        {
            parameters[key] = value;
        }

        public object GetParameter(string key)
        {
            parameters.TryGetValue(key, out object value);
            return value;
        }
    }
}
