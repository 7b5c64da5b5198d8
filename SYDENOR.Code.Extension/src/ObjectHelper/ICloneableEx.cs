/*
 * Wraps Clone and DeepCloneOp so callers get the concrete type back, with variants that return
 * null for a null receiver instead of calling on it.
 */
using System;

namespace SYDENOR.Code.Extension.ObjectHelper
{
    /// <summary>
    ///   Typed copies of <see cref="ICloneable"/> and <see cref="IDeepCloneable{T}"/> objects.
    /// </summary>
    public static class ICloneableEx
    {
        public static T Copy<T>(this T @this) where T : ICloneable
        {
            // The cast assumes Clone returns a T; any other type throws InvalidCastException.
            return (T)@this.Clone();
        }

        public static T Copy<T>(this IDeepCloneable<T> @this)
        {
            return @this.DeepCloneOp();
        }

        public static T CopyIfNotNull<T>(this T @this) where T : class, ICloneable
        {
            return @this == null ? null : @this.Copy();
        }

        public static T CopyIfNotNull<T>(this IDeepCloneable<T> @this) where T : class
        {
            return @this == null ? null : @this.DeepCloneOp();
        }
    }
}
