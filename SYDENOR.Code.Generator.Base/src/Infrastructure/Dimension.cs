using System;
using System.Collections.Generic;
using System.Globalization;

namespace SYDENOR.Code.Generator.Base.Infrastructure
{
    /// <summary>
    /// POD for index dimension, e.g., 2..3
    /// </summary>
    public struct Dimension
    {
        /// <summary>
        /// Gets a value indicating if is open side bound.
        /// </summary>
        /// <value>
        /// <c>true</c> if has open bound; otherwise, <c>false</c>.
        /// </value>
        public bool HasOpenBound
        {
            // A bound that is missing or was not numeric counts as open.
            get { return FromIncl == null || ToIncl == null; }
        }

        /// <summary>
        /// Gets or sets the start of the array.
        /// </summary>
        /// <value>
        /// The begin.
        /// </value>
        public int? FromIncl { get; set; }

        /// <summary>
        /// Gets or sets the end of the array.
        /// </summary>
        /// <value>
        /// The end.
        /// </value>
        public int? ToIncl { get; set; }

        /// <summary>
        /// Performs an conversion from a <see cref="String"/> to a <see cref="Dimension"/>.
        /// </summary>
        /// <param name="dimStr">The <c>string</c> to convert to a <c>Dimension</c>.</param>
        /// <returns>The parsed <see cref="Dimension"/>.</returns>
        public static implicit operator Dimension(string dimStr)
        {
            var dim = new Dimension();
            // "2..3" splits into "2" and "3". The input must contain ".." at least once: a single
            // token makes the second lookup throw, and tokens after the second are ignored.
            var tokens = dimStr.Split(new[] {".."}, StringSplitOptions.None);
            dim.ExtractBound(tokens, 0);
            dim.ExtractBound(tokens, 1);
            return dim;
        }

        private void ExtractBound(IList<string> dims, int i)
        {
            int value;
            // A non-numeric token such as "*" or "" leaves that bound null, so it stays open.
            if (int.TryParse(dims[i], out value))
            {
                switch (i)
                {
                    case 0:
                        FromIncl = value;
                        break;
                    case 1:
                        ToIncl = value;
                        break;
                    default:
                        // Only 0 and 1 are passed in by the parser.
                        throw new ArgumentException("index is invalid!", "i");
                }
            }
        }

        /// <summary>
        /// Returns a <see cref="String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // For example "[2..3]", or "[*..3]" when the lower bound is open.
            return string.Format("[{0}..{1}]", BoundToString(FromIncl), BoundToString(ToIncl));
        }

        private static string BoundToString(int? bound, string empty = "*")
        {
            // Invariant culture keeps the formatting of negative numbers independent of the
            // current culture.
            return bound == null ? empty : bound.Value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the number of dimensions when <see cref="FromIncl"/> is not null and <see cref="ToIncl"/> is not null,
        /// otherwise returns <see cref="ToIncl"/>.
        /// </summary>
        public int? GetNormalizedUpperBound()
        {
            // Without a lower bound the upper bound is returned unchanged, and it may be null.
            if (FromIncl == null)
            {
                return ToIncl;
            }
            if (ToIncl == null || FromIncl == null)
            {
                return null;
            }
            // "2..5" gives 3, the difference between the bounds, not the count of indices.
            return ToIncl - FromIncl;
        }
    }
}
