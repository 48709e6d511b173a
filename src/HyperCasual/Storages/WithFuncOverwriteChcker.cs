/*
 * Adapts a delegate to OverwriteChecker. NeedOverwrite passes the stored value first and the new
 * value second to the wrapped function.
 */
using System;

namespace HyperCasual.Storages
{
    public class WithFuncOverwriteChcker<T> : OverwriteChecker<T>
    {
        private Func<T, T, bool> func;

        public WithFuncOverwriteChcker(Func<T, T, bool> func)
        {
            this.func = func;
        }
        
        public bool NeedOverwrite(T onStorage, T passed)
        {
            return func(onStorage, passed);
        }
    }
}
