using System;
using System.Collections.Generic;
using System.Reflection;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public static class StateMachine
    {
        /// <summary>
        ///   Fills <paramref name="table"/> with the methods of <paramref name="type"/> named after the states
        ///   (static methods, or instance methods left open), as <typeparamref name="TDelegate"/>.
        ///   States without a method of that name are left out.
        /// </summary>
        public static void RetrieveStateMachine<TState, TDelegate>(Type type, IEnumerable<TState> states,
            IDictionary<TState, TDelegate> table, BindingFlags bindingFlags)
        {
            foreach (var state in states)
            {
                // The state's ToString must equal the method name exactly; for enum states that is
                // the member name. Overloads of that name make GetMethod throw.
                var method = type.GetMethod(state.ToString(), bindingFlags);
                if (method != null)
                    table[state] = (TDelegate)(object)Delegate.CreateDelegate(typeof(TDelegate), method);
            }
        }
    }
}
