// Stand-in for the maker's Common.Query<TResult>: a typed question answered by one registered provider.
using System;

namespace Common
{
    public class Query<TResult>
    {
        private Func<object, TResult> provider;

        public void RegisterProvider(Func<object, TResult> provider)
        {
            this.provider = provider;
        }

        public TResult Execute()
        {
            if (provider == null)
            {
                throw new InvalidOperationException("No provider registered for query " + typeof(TResult).Name);
            }

            return provider(null);
        }
    }
}
