/*
 * Binds a MethodInfo to a receiver as a delegate of the requested type. CastToDelegate lets
 * Delegate.CreateDelegate throw when the method cannot bind, while TryCastToDelegate passes
 * throwOnBindFailure false and reports failure as false with a null delegate.
 */
using System;
using System.Reflection;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public static class MethodEx
    {
        public static TDelegate CastToDelegate<TDelegate>(this MethodInfo method, object receiver)
            where TDelegate : class
        {
            return Delegate.CreateDelegate(typeof(TDelegate), receiver, method) as TDelegate;
        }

        public static bool TryCastToDelegate<TDelegate>(this MethodInfo method, object receiver, out TDelegate @delegate)
            where TDelegate : class
        {
            @delegate = Delegate.CreateDelegate(typeof (TDelegate), receiver, method, false) as TDelegate;
            return @delegate != null;
        }
    }
}
