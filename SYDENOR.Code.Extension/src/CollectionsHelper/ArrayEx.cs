using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace SYDENOR.Code.Extension.CollectionsHelper
{
    public static class ArrayEx
    {
        /// <summary>
        /// Goes through the IEnumerable constructor, so the sequence is first materialised with
        /// ToArray and then copied again because copy defaults to true; later changes to the source
        /// never show through.
        /// </summary>
        public static IReadOnlyArray<TElement> AsReadOnlyArray<TElement>(this IEnumerable<TElement> @this,
                                                                         bool sorted = false)
        {
            return new ReadOnlyArray<TElement>(@this, sorted);
        }

        /// <summary>
        /// Binds to the array constructor with copy left at true, so the wrapper owns a private
        /// copy and later writes to the caller's array are not seen.
        /// </summary>
        public static IReadOnlyArray<TElement> AsReadOnlyArray<TElement>(this TElement[] @this,
                                                                         bool sorted = false)
        {
            return new ReadOnlyArray<TElement>(@this, sorted);
        }
    }

    public sealed class ReadOnlyArray<TElement> : IList<TElement>, IReadOnlyArray<TElement>, IReadOnlyCollection<TElement>
    {
        /// <summary>
        /// Backing storage; when constructed with copy set to false this is the caller's own array,
        /// so outside writes become visible through the wrapper.
        /// </summary>
        private readonly TElement[] _elements;
        /// <summary>
        /// The caller's claim that the elements are in default-comparer order; it is never checked,
        /// and it only changes how Contains searches.
        /// </summary>
        private readonly bool _sorted;


        /// <summary>
        /// The elements must not be null, since ToArray is called before delegating; with copy left
        /// true the materialised array is copied a second time.
        /// </summary>
        public ReadOnlyArray(IEnumerable<TElement> elements, bool sorted = false, bool copy = true)
            : this(elements.ToArray(), sorted, copy)
        {
        }


        /// <summary>
        /// With copy true a null array throws in ToArray; with copy false the reference is kept as
        /// is, so the caller decides whether the wrapper shares storage.
        /// </summary>
        public ReadOnlyArray(TElement[] elements, bool sorted = false, bool copy = true)
        {
            _elements = copy ? elements.ToArray() : elements;
            _sorted = sorted;
        }

        /// <summary>
        /// Same value as Count; both read the backing array's length.
        /// </summary>
        public int Length
        {
            get { return _elements.Length; }
        }

        public bool IsSorted
        {
            get { return _sorted; }
        }


        /// <summary>
        /// Uses the default arguments, so an implicit conversion from an array copies it and marks
        /// it unsorted even when its data is ordered.
        /// </summary>
        public static implicit operator ReadOnlyArray<TElement>(TElement[] @this)
        {
            return new ReadOnlyArray<TElement>(@this);
        }

        /// <summary>
        /// Returns a fresh array of Count elements, so a caller that writes to the result never
        /// changes the wrapper.
        /// </summary>
        public static implicit operator TElement[](ReadOnlyArray<TElement> @this)
        {
            int count = @this.Count;
            var array = new TElement[count];
            System.Array.Copy(@this._elements, array, count);

            return array;
        }

        #region Implementation of IEnumerable

        /// <summary>
        /// Yields the elements in index order straight from the backing array; nothing is copied
        /// for enumeration.
        /// </summary>
        public IEnumerator<TElement> GetEnumerator()
        {
            return _elements.AsEnumerable().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Implementation of ICollection<TElement> - ReadOnly

        void ICollection<TElement>.Add(TElement item)
        {
            throw new NotSupportedException("readonly");
        }

        void ICollection<TElement>.Clear()
        {
            throw new NotSupportedException("readonly");
        }

        /// <summary>
        /// For sorted data, BinarySearch returns a non-negative index only on a hit, e.g. [1,3,5]
        /// searched for 4 returns ~2 = -3, so the result is false; if the data is not really
        /// sorted, present items can be missed.
        /// </summary>
        public bool Contains(TElement item)
        {
            if (_sorted)
                return System.Array.BinarySearch(_elements, item) >= 0;

            // The unsorted path compares with object.Equals on each element read through GetValue,
            // which boxes value-type elements, and stops at the first match.
            for (long i = 0; i < _elements.LongLength; i++)
            {
                if (Equals(_elements.GetValue(i), item))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Delegates to Array.CopyTo, which throws when the destination is null or too short from
        /// arrayIndex onward.
        /// </summary>
        public void CopyTo(TElement[] array, int arrayIndex)
        {
            _elements.CopyTo(array, arrayIndex);
        }

        bool ICollection<TElement>.Remove(TElement item)
        {
            throw new NotSupportedException("readonly");
        }

        public int Count
        {
            get { return _elements.Length; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        #endregion

        #region Implementation of IList<TElement>

        /// <summary>
        /// Always a linear search that ignores the sorted flag; it returns the first index for
        /// duplicates and -1 when the item is absent.
        /// </summary>
        public int IndexOf(TElement item)
        {
            return System.Array.IndexOf(_elements, item);
        }

        void IList<TElement>.Insert(int index, TElement item)
        {
            throw new NotSupportedException("readonly");
        }

        void IList<TElement>.RemoveAt(int index)
        {
            throw new NotSupportedException("readonly");
        }

        /// <summary>
        /// Reads work as on a plain array, including IndexOutOfRangeException for a bad index; the
        /// setter always throws.
        /// </summary>
        public TElement this[int index]
        {
            get { return _elements[index]; }
            set { throw new NotSupportedException("readonly"); }
        }

        #endregion
    }
}

namespace JetBrains.Annotations
{
    #region ReSharper Annotations

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        /// <summary>
        ///   Indicates that marked element should be localized or not
        /// </summary>
        [UsedImplicitly]
        public bool Required { get; set; }

        /// <summary>
        /// Equal only to another LocalizationRequiredAttribute with the same Required flag; null or
        /// any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var attribute = obj as LocalizationRequiredAttribute;
            return attribute != null && attribute.Required == Required;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        /// <summary>
        ///   Initializes new instance of StringFormatMethodAttribute
        /// </summary>
        /// <param name="formatParameterName">
        ///   Specifies which parameter of an annotated method should be treated as
        ///   format-string
        /// </param>
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        [UsedImplicitly]
        public string FormatParameterName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class AssertionMethodAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
    public sealed class AssertionConditionAttribute : Attribute
    {
        public AssertionConditionType ConditionType { get; private set; }

        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            ConditionType = conditionType;
        }
    }

    /// <summary>
    ///   Indicates that method terminated the execution
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
    public sealed class TerminatesProgramAttribute : Attribute
    {
    }

    /// <summary>
    /// Restricts the attribute classes it is put on to ones deriving from the given base type; the
    /// constructor stores that single type as a one-element array.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true), BaseTypeRequired(typeof (Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute(Type baseType)
        {
            BaseTypes = new[] {baseType};
        }

        public Type[] BaseTypes { get; private set; }
    }

    /// <summary>
    /// Marks a type as public API; the comment passed to the second constructor is not stored.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute()
        {
        }

        public PublicAPIAttribute(string comment)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class ItemNotNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class MeansImplicitUseAttribute : Attribute
    {
    }

    /// <summary>
    /// Base for the ASP.NET MVC view and partial-view markers; BasePath stays null when the
    /// parameterless constructor is used.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public class PathReferenceAttribute : Attribute
    {
        public PathReferenceAttribute()
        {
        }

        public PathReferenceAttribute(string basePath)
        {
            BasePath = basePath;
        }

        public string BasePath { get; private set; }
    }

    /// <summary>
    /// Kinds of condition an AssertionConditionAttribute can name, with fixed values 0 to 3.
    /// </summary>
    public enum AssertionConditionType
    {
        IS_TRUE = 0,
        IS_FALSE = 1,
        IS_NULL = 2,
        IS_NOT_NULL = 3,
    }

    #endregion
}
