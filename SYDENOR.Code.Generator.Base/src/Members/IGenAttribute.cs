/*
 * Declares the member modifier flags and the attribute contract for generated code. An attribute
 * is itself a line, with a type and a list of string pairs as its parameters.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.Members
{
    /// <summary>
    /// Each modifier occupies its own bit, so flags combine with bitwise OR; for example Public |
    /// Static is 1 + 16 = 17.
    /// </summary>
    [Flags]
    public enum GenMemberMode : int
    {
        None        = 0,
        Public      = 1,
        Private     = 1 << 1,
        Protected   = 1 << 2,
        Internal    = 1 << 3,
        Static      = 1 << 4,
        Abstract    = 1 << 5,
        Readonly    = 1 << 6,
        Delegate    = 1 << 7,
        Event       = 1 << 8,
        Overload    = 1 << 9,
        Stdcall     = 1 << 10,
        Published   = 1 << 11,
        Override    = 1 << 12,
        Virtual     = 1 << 13,
        Register    = 1 << 14,
        Write       = 1 << 15,
        /// <summary>
        /// Default, Instance and InstanceMember all equal None (0), so HasFlag with any of them is
        /// always true, and ToString of 0 may print any of these four names.
        /// </summary>
        Default     = None,
        Instance    = None,
        InstanceMember = None,
    }

    public interface IGenAttribute : IIdentifiable, IGenLine
    {
        IList<Tuple<string, string>> Parameters { get; }

        ITypeTuple AttributeType { get; }
    }
}
