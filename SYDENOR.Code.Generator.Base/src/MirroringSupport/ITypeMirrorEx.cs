using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

using SYDENOR.Code.Extension.MathHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;


namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    /// <summary>
    /// Extension methods for the IGenTypeMirror
    /// </summary>
    public static class ITypeMirrorEx
    {
        /// <summary>
        /// Generates two ints lists for Upper and LowerBounds.
        /// </summary>
        /// <param name="this">The this.</param>
        /// <param name="lowerBounds">The lower bounds.</param>
        /// <returns>The new array with length of dims including their upper-bounds</returns>
        /// <remarks>
        /// <para>This method is helpful for C# generation, where Pascals Array[Word] of Integer is translated to List&lt;int&gt; or int[],
        ///   depending on the flag <see cref="IGenTypeMirror.UseListInsteadOfArray"/></para>
        /// </remarks>
        public static int[] ToListAndBoundArrays(this IGenTypeMirror @this, out int[] lowerBounds)
        {
            if (@this == null) { throw new ArgumentNullException("this"); }
            // Only array types have dimensions to convert; other mirrors are rejected.
            if (!@this.IsArrayType) { throw new ArgumentOutOfRangeException("this", "Not a array type!"); }

            int dims = @this.Dimensions.Count;
            int[] uppers = new int[dims];
            lowerBounds = new int[dims];
            for (int i = 0; i < @this.Dimensions.Count; i++)
            {
                Dimension dim = @this.Dimensions[i];
                // A dimension without a normalized upper bound is reported as 0.
                uppers[i] = dim.GetNormalizedUpperBound() ?? 0;
                // A missing lower bound becomes 0, so a dimension [1..10] gives 1 and an open one
                // gives 0.
                lowerBounds[i] = dim.FromIncl ?? 0;
            }
            return uppers;
        }



        /// <summary>
        /// Creates a sequence of 'this' shrinked to only contain a single Index dimension.
        /// </summary>
        /// <param name="this">The type to dissect.</param>
        /// <returns>a sequence of 'this' shrinked to only contain a single Index dimension.</returns>
        public static IEnumerable<IGenTypeMirror> StepThroughDimensions(this IGenTypeMirror @this)
        {
            if (@this != null && @this.IsArrayType)
            {
                // This yields one copy per dimension count. For three dimensions the copies hold
                // the first 1, 2 and then all 3 dimensions. A null or non-array mirror yields
                // nothing.
                int numberOfDimensions = @this.Dimensions.Count();
                int nextDimension = 1;
                while (nextDimension <= numberOfDimensions)
                {
                    IGenTypeMirror copy = (IGenTypeMirror) @this.Clone();
                    // This keeps the first nextDimension entries. With 3 dimensions and
                    // nextDimension 1, it removes 2 entries starting at index 1.
                    copy.Dimensions.RemoveRange(nextDimension, numberOfDimensions - nextDimension);
                    yield return copy;
                    nextDimension++;
                }
            }
        }








        /// <summary>
        /// Adds one <see cref="Dimension"/> per capture to the <see cref="IGenTypeMirror.Dimensions"/>, with bounds taken from the 'left' and 'right' groups of the match.
        /// </summary>
        /// <param name="mirror">The mirror to fill.</param>
        public static void FillDimensionsList(this IGenTypeMirror mirror, Match match, CaptureCollection captures, ConstantResolver constantResolver = null)
        {
			// New dimensions are appended after any already present, so filling twice doubles the
			// list.
			if (captures == null) { throw new ArgumentNullException("captures"); }
            for (int i = 0; i < captures.Count; ++i)
            {
                // The i-th dimension takes the i-th capture of the "left" and "right" groups. A
                // group with fewer captures leaves that bound null.
                mirror.Dimensions.Add(new Dimension
                {
                    FromIncl = ExtractBound(match, i, "left", constantResolver),
                    ToIncl = ExtractBound(match, i, "right", constantResolver)
                });
            }
        }

        private static int? ExtractBound(Match match, int index, string groupname, ConstantResolver constantResolver = null)
        {
            CaptureCollection captures = match.Groups[groupname].Captures;
            // Resolvers are tried in order: a plain integer literal first, then the optional
            // caller resolver for any other text. The first non-null result wins. A literal
            // outside the int range is passed on to the caller resolver.
            ConstantResolver[] resolvers = new[]
            {
                new ConstantResolver(pDef =>
                {
                    int result;
                    return int.TryParse(pDef, out result) ? result : (long?) null;
                }),
                constantResolver
            };

            // An index beyond the group's captures yields a null bound instead of throwing.
            return index >= captures.Count
                ? null
                : resolvers
                    .Where(resolver => resolver != null)
                    .Select(resolver => new {resolver, captured = captures[index].Value})
                    .Where(i => i.captured != null)
                    .Select(i => new {i, resolvedValue = i.resolver(i.captured)})
                    .Where(i => i.resolvedValue != null)
                    .Select(i => i.resolvedValue)
                    .FirstOrDefault()
                    .TryToInt32();
        }
    }

}
