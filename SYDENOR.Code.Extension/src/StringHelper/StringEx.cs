/*
 * String extensions for repeating, affixing, changing case, trimming, cutting, joining and parsing
 * text; each method stands alone and keeps no state. The case helpers and AddStringIfNotEmpty
 * return null or empty input unchanged, and the parsers report bad text through null or false.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SYDENOR.Code.Extension.StringHelper
{
    public static class StringEx
    {
        /// <summary>
        /// A count of zero or less gives the empty string; "ab".Repeat(3) gives "ababab".
        /// </summary>
        public static string Repeat(this string @this, int count)
        {
            var builder = new StringBuilder();
            for (int i = 0; i < count; i++)
                builder.Append(@this);
            return builder.ToString();
        }

        public static string AddSpaceIfNotEmpty(this string @this)
        {
            return @this.AddStringIfNotEmpty(" ");
        }

        public static string AddStringIfNotEmpty(this string @this, string toAdd)
        {
            // Only non-empty text gets the addition, so null stays null and "" stays "", never
            // just the added string.
            return string.IsNullOrEmpty(@this) ? @this : @this + toAdd;
        }

        public static string FirstToUpper(this string @this)
        {
            return string.IsNullOrEmpty(@this) ? @this : char.ToUpperInvariant(@this[0]) + @this.Substring(1);
        }

        public static string FirstToLower(this string @this)
        {
            return string.IsNullOrEmpty(@this) ? @this : char.ToLowerInvariant(@this[0]) + @this.Substring(1);
        }

        /// <returns>the first letter in upper case, the rest in lower case</returns>
        public static string Capitalize(this string @this)
        {
            return string.IsNullOrEmpty(@this) ? @this : @this.Substring(0, 1).ToUpperInvariant() + @this.Substring(1).ToLowerInvariant();
        }

        /// <summary>Removes one <paramref name="suffix"/> from the end, if there.</summary>
        public static string TrimEnd(this string @this, string suffix)
        {
            // Ordinal comparison and one removal only: "a.txt.txt" with ".txt" gives "a.txt"; a
            // null or empty suffix leaves the text unchanged.
            return !string.IsNullOrEmpty(suffix) && @this.EndsWith(suffix, StringComparison.Ordinal)
                ? @this.Substring(0, @this.Length - suffix.Length)
                : @this;
        }

        /// <returns>the text left of the first <paramref name="delimiter"/>, or the whole text</returns>
        public static string CutRightOf(this string @this, char delimiter)
        {
            int index = @this.IndexOf(delimiter);
            return index < 0 ? @this : @this.Substring(0, index);
        }

        /// <summary>Removes leading lower case letters ("etFirst" -> "First"); an all lower case text stays.</summary>
        public static string TrimLowerCasePrefix(this string @this)
        {
            int index = 0;
            // Stops at the first char that is not a lower case letter, so a digit or an upper case
            // letter ends the prefix: "1abc" stays whole.
            while (index < @this.Length && char.IsLower(@this[index]))
                index++;
            // An empty or all lower case text leaves index equal to its length and is returned as
            // is, not as the empty string.
            return index == @this.Length ? @this : @this.Substring(index);
        }

        public static int? TryToInt32(this string @this, NumberStyles styles)
        {
            int value;
            // Also null on overflow: "2147483648" does not fit an int and gives null.
            return int.TryParse(@this, styles, CultureInfo.InvariantCulture, out value) ? value : (int?)null;
        }

        public static long? TryToInt64(this string @this, NumberStyles styles)
        {
            long value;
            return long.TryParse(@this, styles, CultureInfo.InvariantCulture, out value) ? value : (long?)null;
        }

        /// <summary>
        /// Keys are lower case and the lookup lowers the prefix, so "0X" and "0B" find their bases
        /// too; a prefix missing here means base 10.
        /// </summary>
        private static readonly IDictionary<string, int> BaseOfPrefix = new Dictionary<string, int>
        {
            { "$", 16 }, { "0x", 16 }, { "%", 2 }, { "0b", 2 }, { "&", 8 }, { "0o", 8 },
        };

        /// <summary>
        ///   Parses a number written with <paramref name="prefix"/> in front; the prefix gives the base
        ///   ("$"/"0x": 16, "%"/"0b": 2, "&amp;"/"0o": 8, any other: 10).
        /// </summary>
        /// <returns>false when the text does not start with the prefix or is no number of that base</returns>
        public static bool TryParseBasedOnPrefix(this string @this, out long value, string prefix)
        {
            value = 0;
            if (@this == null || !@this.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || @this.Length == prefix.Length)
                return false;

            int numberBase;
            if (!BaseOfPrefix.TryGetValue(prefix.ToLowerInvariant(), out numberBase))
                numberBase = 10;
            foreach (char c in @this.Substring(prefix.Length))
            {
                // Digits map to 0-9 and letters to 10 upward ('a' and 'A' both give 10); any other
                // char becomes numberBase itself, which the next check rejects. Example "$1F" with
                // "$": base 16, '1' gives 1, then 1 * 16 + 15 = 31.
                int digit = char.IsDigit(c) ? c - '0' : char.IsLetter(c) ? char.ToLowerInvariant(c) - 'a' + 10 : numberBase;
                if (digit >= numberBase)
                    return false;
                // Wraps around instead of failing once the number passes the range of long.
                value = unchecked(value * numberBase + digit);
            }
            return true;
        }

        public static string Join<T>(this IEnumerable<T> @this, string separator, Func<T, string> toString)
        {
            return string.Join(separator, @this.Select(toString));
        }

        public static string Join(this IEnumerable<string> @this, string separator)
        {
            return string.Join(separator, @this);
        }
    }
}
