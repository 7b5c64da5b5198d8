using System;

namespace SYDENOR.Code.Extension.ComputerLanguages
{
    /// <summary>
    ///   What the RTTI of a language can (de)serialize to JSON by itself.
    /// </summary>
    [Flags]
    public enum JSONRttiSupportLevel
    {
        NoJSONRttiSupport = 0,
        Record = 1,
        /// <summary>
        /// Partial is an alias of Record, and Full combines both flags.
        /// </summary>
        Partial = Record,
        Class = 2,
        Full = Record | Class,
    }
}
