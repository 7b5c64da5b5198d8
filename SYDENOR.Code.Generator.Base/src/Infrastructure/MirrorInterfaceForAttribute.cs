/*
 * Marks an interface as the mirror interface for one JSON RTTI support level; it allows one use
 * per interface, is not inherited, and is read by JSONRttiSupportLevelEx.
 */
using System;

namespace SYDENOR.Code.Generator.Base.Infrastructure {
    [AttributeUsage(AttributeTargets.Interface, Inherited = false, AllowMultiple = false)]
    internal sealed class MirrorInterfaceForAttribute : Attribute {
        public MirrorInterfaceForAttribute(Extension.ComputerLanguages.JSONRttiSupportLevel supports) {
            Supports = supports;
        }

        public Extension.ComputerLanguages.JSONRttiSupportLevel Supports { get; private set; }
    }
}
