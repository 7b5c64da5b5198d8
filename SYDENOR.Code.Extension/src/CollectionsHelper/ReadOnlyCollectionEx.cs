/*
 * Wraps a ReadOnlyCollection so it can be passed where IReadOnlyCollection is expected. The
 * adapter forwards all enumeration, counting and lookup to the wrapped collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SYDENOR.Code.Extension.CollectionsHelper
{
    // see: http://stackoverflow.com/questions/5204851/what-exactly-is-a-fix-for-deficiency-4420014
    public static class ReadOnlyCollectionEx
    {
        public static IReadOnlyCollection<TElement> ToInterface<TElement>( this ReadOnlyCollection<TElement> @this ) { return new ReadOnlyCollectionAdapter<TElement>(@this); }
    }
    
    public class ReadOnlyCollectionAdapter<TElement> : IReadOnlyCollection<TElement>
    {
        private readonly ReadOnlyCollection<TElement> _collection;

        /// <summary>
        /// ToList takes a snapshot, so later changes to the source sequence are not seen by the
        /// adapter.
        /// </summary>
        public ReadOnlyCollectionAdapter( IEnumerable<TElement> elements ) : this(new ReadOnlyCollection<TElement>(elements.ToList())) { }
        
        /// <summary>
        /// The given collection is referenced, not copied. Because a ReadOnlyCollection is a view
        /// over its list, changes to that list show through.
        /// </summary>
        public ReadOnlyCollectionAdapter( ReadOnlyCollection<TElement> elements ) { _collection = elements; }

        public IEnumerator<TElement> GetEnumerator() { return _collection.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public int Count { get { return _collection.Count; } }
        /// <summary>
        /// IsReadOnly, Contains and CopyTo are not part of IReadOnlyCollection. They are reachable
        /// only through the adapter's own type.
        /// </summary>
        public bool IsReadOnly { get { return true; } }
        public bool Contains( TElement item ) { return _collection.Contains(item); }
        public void CopyTo( TElement[] array, int arrayIndex ) { _collection.CopyTo(array, arrayIndex); }
    }
}
