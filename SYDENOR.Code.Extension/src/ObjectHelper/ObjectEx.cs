/*
 * Offers small object helpers: a type test with typed output, a branch on type, a null guard that
 * returns its argument, and a recursive join that brackets nested sequences.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SYDENOR.Code.Extension.ObjectHelper
{
    public static class ObjectEx
    {
        public static bool IsAs<T>(this object @this, out T result)
        {
            // A null object fails the is test, so result is default and false is returned even for
            // reference types.
            if (@this is T)
            {
                result = (T)@this;
                return true;
            }
            result = default(T);
            return false;
        }

        public static TResult IfAs<TIf, TResult>(this object @this, Func<TIf, TResult> ifAs, Func<object, TResult> otherwise)
        {
            return @this is TIf ? ifAs((TIf)@this) : otherwise(@this);
        }

        public static T ThrowIfNull<T>(this T @this) where T : class
        {
            if (@this == null)
                throw new ArgumentNullException("this", typeof(T) + " must not be null");
            return @this;
        }

        /// <summary>
        ///   Joins the string forms of the items; nested enumerations (but strings) are written in brackets.
        /// </summary>
        public static string ToGenericDeepString<T>(this IEnumerable<T> @this, string separator)
        {
            return string.Join(separator, @this.Select(item => ToDeepString(item, separator)));
        }

        private static string ToDeepString(object item, string separator)
        {
            var enumerable = item as IEnumerable;
            // Strings are enumerable over chars, so they are excluded to print whole; null prints
            // empty, e.g. {1, {2, 3}} with ", " gives "1, [2, 3]".
            if (enumerable == null || item is string)
                return item == null ? "" : item.ToString();
            return "[" + enumerable.Cast<object>().ToGenericDeepString(separator) + "]";
        }
    }
}
