/*
 * Reflection helpers for enum types: listing their values as a sorted set, picking the values
 * whose fields carry a given attribute, converting a long into an enum with range checks, and
 * naming a value by its first declared field. The Type-based methods call ThrowIfNotValidEnumType
 * before touching the type, and the generic overloads just forward typeof(TEnumType).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;

namespace SYDENOR.Code.Extension.EnumHelper
{
    public static class EnumEx
    {
        /// <summary>
        ///   Returns a set of enum members.
        /// </summary>
        /// <returns>An <see cref="SortedSet{TEnumType}"/> </returns>
        /// <remarks>
        ///   Sorted unique set of members
        /// </remarks>
        public static IEnumerable<TEnumType> GetDistinctEnumMembers<TEnumType>()
        {
            // Returns the same SortedSet as the Type overload, exposed only as IEnumerable.
            return GetDistinctEnumMembers<TEnumType>(typeof (TEnumType));
        }

        public static ISet<TEnumType> GetDistinctEnumMembers<TEnumType>(this Type @this)
        {
            ThrowIfNotValidEnumType(@this);
            // The cast only succeeds when TEnumType is the enum type itself; the set drops aliases
            // and orders by underlying value, so members 2, 1 and another 2 give the set {1, 2}.
            return new SortedSet<TEnumType>((TEnumType[]) Enum.GetValues(@this));
        }

        public static IEnumerable<TEnumType> GetMarkedEnumValues<TEnumType>(Type attributeType)
        {
            return GetMarkedEnumValues<TEnumType>(typeof (TEnumType), attributeType);
        }

        /// <summary>
        /// Converts integer based structs derived from <see cref="Enum"/> to its approbiate type
        /// </summary>
        public static TOut? ToEnum<TOut>(this long @this)
            where TOut : struct
        {
            // TOut must be an enum type, otherwise this throws ArgumentException before any
            // conversion.
            Type type = typeof (TOut);
            if (!type.IsEnum)
                throw new ArgumentException(type + " is not an enum type!", "this");

            // Only Int16, Int32 and Int64 underlying types are handled; byte, sbyte, ushort, uint
            // and ulong based enums go to default and throw InvalidEnumArgumentException.
            var underlyingEnumType = Type.GetTypeCode(type.GetEnumUnderlyingType());
            switch (underlyingEnumType)
            {
                case TypeCode.Int16:
                    // Out-of-range input returns null instead of wrapping, e.g. 70000 for a
                    // short-based enum; an in-range value that names no member is still converted.
                    if (@this > short.MaxValue || @this < short.MinValue)
                        return null;
                    return (TOut) Enum.ToObject(type, (short) @this);
                case TypeCode.Int32:
                    if (@this > int.MaxValue || @this < int.MinValue)
                        return null;
                    return (TOut) Enum.ToObject(type, (int) @this);
                case TypeCode.Int64:
                    // A long always fits an Int64 underlying type, so no range check is needed
                    // here.
                    return (TOut) Enum.ToObject(type, @this);
                default:
                    throw new InvalidEnumArgumentException(type + " cannot be handled: " + underlyingEnumType);
            }
        }

        [NotNull]
        public static IEnumerable<TEnumType> GetMarkedEnumValues<TEnumType>(this Type @this, Type attributeType)
        {
            ThrowIfNotValidEnumType(@this);
            // An enum's public static fields are its members; a value is kept only when exactly
            // one matching attribute (inherited ones included) is found, so a member with two
            // instances of the attribute is left out. The query is lazy and runs the reflection
            // again on each enumeration.
            return from enumField in @this.GetFields(BindingFlags.Static | BindingFlags.Public)
                select new {enumField, attribute = enumField.GetCustomAttributes(attributeType, true)}
                into a
                where a.attribute != null
                      && a.attribute.Length == 1
                select (TEnumType) a.enumField.GetValue(null);
        }

        /// <summary>
        ///   The first declared name of the value (Enum.ToString may give any name of an aliased value).
        /// </summary>
        public static string ToStableName(this Enum @this)
        {
            // Fields are ordered by metadata token as declaration order and the first whose value
            // equals this wins, e.g. for A = 1 and B = 1 the result is "A"; values that match no
            // single field, such as combined flags, fall back to ToString.
            var field = @this.GetType().GetFields(BindingFlags.Static | BindingFlags.Public)
                             .OrderBy(f => f.MetadataToken)
                             .FirstOrDefault(f => Equals(f.GetValue(null), @this));
            return field != null ? field.Name : @this.ToString();
        }

        /// <summary>
        /// Throws ArgumentNullException for null and ArgumentOutOfRangeException for a type that is
        /// not an enum.
        /// </summary>
        public static void ThrowIfNotValidEnumType(this Type @this)
        {
            if (@this == null)
                throw new ArgumentNullException("this");
            if (!@this.IsEnum)
                throw new ArgumentOutOfRangeException("this", @this, "The type must be an enum: Type.IsEnum == true");
        }
    }
}
