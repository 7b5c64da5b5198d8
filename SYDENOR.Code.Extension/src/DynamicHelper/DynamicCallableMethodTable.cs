/*
 * Builds a lookup from names to delegates bound to one instance. The constructor takes the method
 * handles that ReflectionMethodCache reports for the binding flags, turns each into a MethodInfo,
 * binds it to the instance as a THandle delegate and stores it under its name, or under
 * nameMangler's output for that name. When two methods map to the same key, the later one
 * overwrites the earlier, so overloads end up as a single entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public class DynamicCallableMethodTable<TClass,THandle>
        where THandle : class
    {
        private readonly IDictionary<string, THandle> _table = new Dictionary<string, THandle>();

        public DynamicCallableMethodTable(TClass instance, Func<string, string> nameMangler = null, BindingFlags bindingFlags = BindingFlags.NonPublic | BindingFlags.Instance)
        {
            var methods = from methodHandle in ReflectionMethodCache<TClass>.GetCallableMethods(bindingFlags)
                          select MethodBase.GetMethodFromHandle(methodHandle) as MethodInfo;

            foreach (MethodInfo method in methods)
            {

                string methodName = method.Name;
                // CastToDelegate throws when a method's signature does not fit THandle, so one
                // mismatched method makes the whole constructor fail.
                _table[nameMangler == null ? methodName : nameMangler(methodName)] =
                    method.CastToDelegate<THandle>(instance);
            }
        }

        /// <summary>
        /// Returns false and a null handle when the key is absent; keys are matched
        /// case-sensitively by the default dictionary comparer.
        /// </summary>
        public bool TryGetMethod(string key, out THandle handle)
        {
           return  _table.TryGetValue(key, out handle);
        }
    }
}
