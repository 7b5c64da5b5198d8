using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SYDENOR.Code.Extension.CollectionsHelper
{
    public static class EnumerableEx
    {
        /// <summary>
        /// Duplicates collapse under the default equality comparer.
        /// </summary>
        public static IReadOnlySet<T> AsReadOnlySet<T>(this IEnumerable<T> @this)
        {
            return new ReadOnlySet<T>(@this);
        }

        public static void AddIfNotNull<T>(this ICollection<T> @this, T item)
        {
            // Null check on an unconstrained T, so value-type items are always added.
            if (item != null)
                @this.Add(item);
        }

        /// <summary>
        ///   Walks the items and nested enumerations depth first: leaves are converted, items of type
        ///   <typeparamref name="T"/> are taken as they are, other enumerations are descended into.
        /// </summary>
        public static IEnumerable<T> CastToIteratorDeep<T>(this IEnumerable @this, Func<object, bool> isLeaf, Func<object, T> convert)
        {
            foreach (object item in @this)
            {
                // isLeaf is tested first: a leaf that is also a T or an enumeration is converted,
                // not taken as is or descended into.
                if (isLeaf(item))
                    yield return convert(item);
                else if (item is T)
                    yield return (T)item;
                else if (item is IEnumerable)
                {
                    foreach (var inner in ((IEnumerable)item).CastToIteratorDeep(isLeaf, convert))
                        yield return inner;
                }
                else
                    yield return (T)item;
            }
        }

        public static IEnumerable<T> Flatten<T>(this IEnumerable<IEnumerable<T>> @this)
        {
            return @this.SelectMany(inner => inner);
        }

        public static IEnumerable<T> FlattenAndConcat<T>(this IEnumerable<IEnumerable<T>> @this, IEnumerable<T> other)
        {
            return @this.Flatten().Concat(other);
        }

        public static void ForEach<T>(this IEnumerable<T> @this, Action<T> action)
        {
            foreach (var item in @this)
                action(item);
        }

        public static TValue GetOrPut<TKey, TValue>(this IDictionary<TKey, TValue> @this, TKey key, Func<TKey, TValue> factory)
        {
            TValue value;
            // The factory runs only for a missing key. Its result is stored before it is returned.
            if (!@this.TryGetValue(key, out value))
                @this.Add(key, value = factory(key));
            return value;
        }

        public static bool IsLastIndex<T>(this IReadOnlyList<T> @this, int index)
        {
            return index == @this.Count - 1;
        }

        public static T[] Copy<T>(this T[] @this)
        {
            // Clone is shallow, so referenced elements are shared with the source.
            return (T[])@this.Clone();
        }

        /// <summary>
        ///   Copies the elements from <paramref name="startIndex"/> up to the end moved by <paramref name="endOffset"/>
        ///   (e.g. -1 leaves out the last one) into a new array, starting at <paramref name="detachIndex"/>: the slots
        ///   before it stay free (default) for the caller to fill.
        /// </summary>
        public static T[] ToArray<T>(this IList<T> @this, int startIndex, int detachIndex, int endOffset = 0)
        {
            // E.g. Count 5, startIndex 1, endOffset -1, detachIndex 2: count 3, result length 5,
            // source items 1..3 in slots 2..4. A negative count becomes 0.
            int count = Math.Max(0, @this.Count + endOffset - startIndex);
            var result = new T[detachIndex + count];
            for (int i = 0; i < count; i++)
                result[detachIndex + i] = @this[startIndex + i];
            return result;
        }
    }
}
