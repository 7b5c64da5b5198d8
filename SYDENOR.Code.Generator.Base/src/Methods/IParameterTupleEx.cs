using System;
using System.Linq;

using SYDENOR.Code.Generator.Base.MirroringSupport;
using System.Collections.Generic;

namespace SYDENOR.Code.Generator.Base.Methods
{
    /// <summary>
    /// Contains explicit extension methods for the <see cref="IParameterTuple"/> interface.
    /// </summary>
    public static class IParameterTupleEx
    {
        /// <summary>
        /// Gets the maximum number of array dimensions in the list of parameters.
        /// </summary>
        /// <param name="this">The parameter representing the extension.</param>
        /// <returns>the maximum number of dimensions as returned by the parameters'
        ///          <see cref="IParameterTuple.Mirrored"/> property</returns>
        public static int MaxNumberOfArrayDimensions(this IEnumerable<IParameterTuple> @this)
        {
            // Every parameter needs a non-null Mirrored. An empty list gives 0 through
            // DefaultIfEmpty.
            return @this
                .Select(pParam => pParam.Mirrored.Dimensions.Count).DefaultIfEmpty().Max();
        }

        public static ITypeTuple ToTypeTuple(this IParameterTuple @this)
        {
            // Returns the parameter's own Type instance, not a copy.
            return @this.Type;
        }
    }
}
