/*
 * Reports whether a delegate is null or has no invocation targets before it is called.
 */
using System;
 
public static class MulticastDelegateExtensions
{
     
    public static bool IsNullOrEmpty(this MulticastDelegate self)
    {
        if (self == null || self.GetInvocationList() == null) {
            return true;
        }
        return self.GetInvocationList().Length == 0;
    }
     
}
