using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SYDENOR.Code.Extension.ObjectHelper
{
    public static class PropertyBasedEx
    {
        /// <summary>
        /// Only public, readable, non-indexed instance properties of exactly type TValue are used,
        /// so subtypes and nullable forms are skipped.
        /// </summary>
        private static IEnumerable<PropertyInfo> ValueProperties<TValue>(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                       .Where(property => property.PropertyType == typeof(TValue) && property.CanRead
                                          && property.GetIndexParameters().Length == 0);
        }

        /// <summary>
        ///   Creates a new instance of the same type with the same values and a copy of the extension entries.
        /// </summary>
        public static TObject PropertyCopy<TObject, TValue>(this TObject @this) where TObject : IPropertyBased<TValue>
        {
            var type = @this.GetType();
            // The type needs a parameterless constructor, which may also be non-public.
            var copy = (TObject)Activator.CreateInstance(type, true);
            // Only properties with a setter are copied, and values are assigned as they are, not
            // copied.
            foreach (var property in ValueProperties<TValue>(type).Where(property => property.CanWrite))
                property.SetValue(copy, property.GetValue(@this));

            var extension = type.GetProperty("Extension");
            // The copy gets its own dictionary, so later changes to it don't reach the original.
            // It is skipped without a writable Extension property.
            if (@this.Extension != null && extension != null && extension.CanWrite)
                extension.SetValue(copy, new Dictionary<string, TValue>(@this.Extension));
            return copy;
        }

        /// <summary>
        ///   The non-null property values by property name, then the extension entries.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, TValue>> PropertyPairs<TValue>(this IPropertyBased<TValue> @this)
        {
            // Null property values are left out, while extension entries are passed through as
            // they are.
            var properties = from property in ValueProperties<TValue>(@this.GetType())
                             let value = property.GetValue(@this)
                             where value != null
                             select new KeyValuePair<string, TValue>(property.Name, (TValue)value);
            return @this.Extension == null ? properties : properties.Concat(@this.Extension);
        }

        /// <summary>
        ///   Sets the property named <paramref name="key"/> (case ignored) or else the extension entry.
        /// </summary>
        public static void PropertySet<TValue>(this IPropertyBased<TValue> @this, string key, TValue value)
        {
            // A property wins over an extension entry of the same key. The property name match
            // ignores case; the extension key follows the dictionary's own comparer.
            var property = ValueProperties<TValue>(@this.GetType())
                .FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, key, StringComparison.OrdinalIgnoreCase));
            if (property != null)
                property.SetValue(@this, value);
            else
                @this.Extension[key] = value;
        }
    }
}
