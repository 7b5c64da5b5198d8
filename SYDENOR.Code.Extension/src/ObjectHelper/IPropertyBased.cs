using System.Collections.Generic;

namespace SYDENOR.Code.Extension.ObjectHelper
{
    /// <summary>
    ///   An object whose public properties of type <typeparamref name="TValue"/> and whose
    ///   <see cref="Extension"/> entries together form a key/value set.
    /// </summary>
    public interface IPropertyBased<TValue>
    {
        /// <summary>
        /// Holds entries for keys without a matching property. It may be null: PropertyCopy and
        /// PropertyPairs check for that.
        /// </summary>
        IDictionary<string, TValue> Extension { get; }
    }
}
