/*
 * Resolves type names and constant names to type tuples and 64-bit values.
 */
using System;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface ITypeResolver
    {
        /// <summary>
        /// The tuple overload returns a string paired with the resolved type; lenient and
        /// isFromResolver both default to false.
        /// </summary>
        Tuple<String, ITypeTuple> ResolveType(Tuple<String, String> typeInfo,
            Boolean lenient = false, Boolean isFromResolver = false);

        ITypeTuple ResolveType(String typeName,
            Boolean lenient = false, Boolean isFromResolver = false);

        Nullable<Int64> ResolveConstant(String constantName);
    }
}
