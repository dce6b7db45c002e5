// Stand-in for the maker's Common.Query.QuerySystem: questions by name, answered by registered resolvers.
using System;
using System.Collections.Generic;

namespace Common.Query
{
    public static class QuerySystem
    {
        private static readonly Dictionary<string, Func<IQueryRequest, object>> RESOLVERS = new Dictionary<string, Func<IQueryRequest, object>>();

        public static void RegisterResolver(string queryId, Func<IQueryRequest, object> resolver)
        {
            RESOLVERS[queryId] = resolver;
        }

        public static void RemoveResolver(string queryId)
        {
            RESOLVERS.Remove(queryId);
        }

        public static IQueryRequest Start(string queryId)
        {
            return new QueryRequest(queryId);
        }

        public static T Complete<T>(IQueryRequest request)
        {
            string queryId = ((QueryRequest)request).QueryId;
            if (!RESOLVERS.TryGetValue(queryId, out Func<IQueryRequest, object> resolver))
            {
                throw new InvalidOperationException("No resolver registered for query " + queryId);
            }

            return (T)resolver(request);
        }

        public static T Query<T>(string queryId)
        {
            return Complete<T>(Start(queryId));
        }
    }
}
