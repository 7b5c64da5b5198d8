/*
 * Maps the built-in integral types to their C# keyword and the suffix a literal of that type
 * needs, for writing source text.
 */
using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public static class Integral
    {
        /// <summary>
        /// Types up to int get an empty suffix; char and bool are not listed, so they are not
        /// treated as integral here.
        /// </summary>
        private static readonly IDictionary<Type, KeyValuePair<string, string>> KeywordAndSuffix =
            new Dictionary<Type, KeyValuePair<string, string>>
            {
                { typeof(sbyte), new KeyValuePair<string, string>("sbyte", "") },
                { typeof(byte), new KeyValuePair<string, string>("byte", "") },
                { typeof(short), new KeyValuePair<string, string>("short", "") },
                { typeof(ushort), new KeyValuePair<string, string>("ushort", "") },
                { typeof(int), new KeyValuePair<string, string>("int", "") },
                { typeof(uint), new KeyValuePair<string, string>("uint", "U") },
                { typeof(long), new KeyValuePair<string, string>("long", "L") },
                { typeof(ulong), new KeyValuePair<string, string>("ulong", "UL") },
            };

        /// <summary>
        ///   The C# keyword of an integral type and the suffix its literals need (e.g. long: "long", "L").
        /// </summary>
        public static bool TryToIntegralType(this Type @this, out string keyword, out string suffix)
        {
            var pair = default(KeyValuePair<string, string>);
            // A null type is reported as not found instead of reaching the dictionary lookup,
            // which would throw on a null key.
            bool found = @this != null && KeywordAndSuffix.TryGetValue(@this, out pair);
            keyword = found ? pair.Key : null;
            // On a miss the suffix is empty rather than null, so callers can append it without a
            // check.
            suffix = found ? pair.Value : "";
            return found;
        }
    }
}
