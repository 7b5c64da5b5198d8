/*
 * Caches, per binding-flags value, the handles of the methods of TClass that carry a
 * CallableAttribute whose Callable flag is set; the reflection scan runs the first time each flags
 * value is asked for.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public static class ReflectionMethodCache<TClass>
    {
        private static readonly ConcurrentDictionary<BindingFlags, RuntimeMethodHandle[]> CallableMethods = new ConcurrentDictionary<BindingFlags, RuntimeMethodHandle[]>();

        /// <summary> The methods of <typeparamref name="TClass"/> marked [Callable], looked up once per binding flags. </summary>
        public static IEnumerable<RuntimeMethodHandle> GetCallableMethods(BindingFlags bindingFlags)
        {
            // Inherited attributes count because inherit is true; under concurrent first calls the
            // factory may run more than once, but only one array is kept.
            return CallableMethods.GetOrAdd(bindingFlags, flags => typeof(TClass).GetMethods(flags)
                                                                                .Where(method => method.GetCustomAttributes(typeof(CallableAttribute), true).Cast<CallableAttribute>().Any(callable => callable.Callable))
                                                                                .Select(method => method.MethodHandle)
                                                                                .ToArray());
        }
    }
}
