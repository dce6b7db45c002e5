// Stand-in for the maker's Common.Query<TParam, TResult>: a typed question with a parameter, answered by one provider.
using System;

namespace Common
{
    public class Query<TParam, TResult>
    {
        private Func<TParam, TResult> provider;

        public void RegisterProvider(Func<TParam, TResult> provider)
        {
            this.provider = provider;
        }

        public TResult Execute(TParam parameter)
        {
            if (provider == null)
            {
                throw new InvalidOperationException("No provider registered for query " + typeof(TParam).Name);
            }

            return provider(parameter);
        }
    }
}
