using System;
using JetBrains.Annotations;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    /// <summary>
    /// The public constructor always sets Callable to true; only the private overload could set
    /// false.
    /// </summary>
    [MeansImplicitUse][AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class CallableAttribute : Attribute
    {
        public CallableAttribute() : this(true)
        {
        

        }

        private CallableAttribute(bool isCallable)
        {
            Callable = isCallable;
        }

        public bool Callable
        {get;
            private set;
        }
    }
}
