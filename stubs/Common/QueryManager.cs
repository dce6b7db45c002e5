// Stand-in for the maker's Common.QueryManager: providers keyed by their request type.
using System;
using System.Collections.Generic;

namespace Common
{
    public static class QueryManager
    {
        private static readonly Dictionary<Type, Delegate> PROVIDERS = new Dictionary<Type, Delegate>();

        public static void RegisterProvider<TRequest, TResult>(Func<TRequest, TResult> provider)
        {
            PROVIDERS[typeof(TRequest)] = provider;
        }

        public static void RemoveProvider<TRequest>()
        {
            PROVIDERS.Remove(typeof(TRequest));
        }
    }
}
