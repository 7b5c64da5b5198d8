/*
 * Describes how a value is serialized, as 64-bit flags. The low bits give the category: integer,
 * floating point, string, special or user defined. 0x100 marks one implicit dimension and 0x200
 * marks unsigned. Each concrete kind adds its own higher bit to those, so UInt16 is 0x1 + 0x800 +
 * 0x200 = 0xA01, and a test for IntegerBased matches it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    [Flags]
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Justification = "Cast is a verb!")]
    public enum SerializableKind : long
    {
        Unknown = 0,
        IntegerBased = 0x1,
        FloatingPointBased = 0x2,
        StringBased = 0x8,
        Special = 0x20,
        UserDefined = 0x40,
        OneImplicitDimension = 0x100,
        Unsigned = 0x200,
        Int8 = 0x1 + 0x400,
        Byte = 0x1 + 0x400 + 0x200,
        /// <summary>
        /// Has the same value as Byte, so the two names are aliases.
        /// </summary>
        UInt8 = 0x1 + 0x400 + 0x200,
        Int16 = 0x1 + 0x800,
        UInt16 = 0x1 + 0x800 + 0x200,
        Int32 = 0x1 + 0x1000,
        UInt32 = 0x1 + 0x1000 + 0x200,
        Int64 = 0x1 + 0x2000,
        UInt64 = 0x1 + 0x2000 + 0x200,
        Char = 0x8 + 0x4000,
        String = 0x8 + 0x8000,
        DateTime = 0x20 + 0x10000,
        Currency = 0x20 + 0x20000,
        Chars = 0x8 + 0x40000 + 0x100,
        Bytes = 0x8 + 0x80000 + 0x100,
        Single = 0x100000 + 0x2,
        Double = 0x200000 + 0x2,
        Boolean = 0x400000 + 0x20,
        /// <summary>
        /// Enum also carries the IntegerBased bit, so an IntegerBased test matches it as well.
        /// </summary>
        Enum = 0x800000 + 0x40 + 0x1,
        PersistentClass = 0x40 + 0x1000000,
        Record = 0x40 + 0x2000000,
        InnerRecord = 0x40 + 0x4000000,
    }
}
