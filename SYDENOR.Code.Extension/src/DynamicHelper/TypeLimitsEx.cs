/*
 * Looks up the minimum and maximum of the integral types, plus char and bool, as nullable longs,
 * giving null for any type not in the table.
 */
using System;
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public static class TypeLimitsEx
    {
        /// <summary>
        /// Each entry keeps the minimum as Key and the maximum as Value; ulong's maximum is null
        /// because it exceeds long.MaxValue, and bool counts as the range 0 to 1.
        /// </summary>
        private static readonly IDictionary<Type, KeyValuePair<long, long?>> Limits =
            new Dictionary<Type, KeyValuePair<long, long?>>
            {
                { typeof(sbyte), new KeyValuePair<long, long?>(sbyte.MinValue, sbyte.MaxValue) },
                { typeof(byte), new KeyValuePair<long, long?>(byte.MinValue, byte.MaxValue) },
                { typeof(short), new KeyValuePair<long, long?>(short.MinValue, short.MaxValue) },
                { typeof(ushort), new KeyValuePair<long, long?>(ushort.MinValue, ushort.MaxValue) },
                { typeof(char), new KeyValuePair<long, long?>(char.MinValue, char.MaxValue) },
                { typeof(int), new KeyValuePair<long, long?>(int.MinValue, int.MaxValue) },
                { typeof(uint), new KeyValuePair<long, long?>(uint.MinValue, uint.MaxValue) },
                { typeof(long), new KeyValuePair<long, long?>(long.MinValue, long.MaxValue) },
                { typeof(ulong), new KeyValuePair<long, long?>(0, null) },
                { typeof(bool), new KeyValuePair<long, long?>(0, 1) },
            };

        /// <returns>the largest value of an integral type; null for other types or when it exceeds long</returns>
        public static long? GetMaxValue(this Type @this)
        {
            KeyValuePair<long, long?> limits;
            // Null comes out both for an unknown type and for ulong, so a null result does not
            // tell the two apart.
            return @this != null && Limits.TryGetValue(@this, out limits) ? limits.Value : null;
        }

        /// <returns>the smallest value of an integral type; null for other types</returns>
        public static long? GetMinValue(this Type @this)
        {
            KeyValuePair<long, long?> limits;
            // The cast to long? gives both branches one type; ulong still yields its minimum 0.
            return @this != null && Limits.TryGetValue(@this, out limits) ? limits.Key : (long?)null;
        }
    }
}
