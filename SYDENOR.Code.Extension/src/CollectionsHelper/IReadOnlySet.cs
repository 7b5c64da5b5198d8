/*
 * Defines a read-only set contract and a HashSet-backed implementation that copies the given
 * elements once, so later changes to the source do not show.
 */
using System.Collections;
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.CollectionsHelper
{
    public interface IReadOnlySet<TElement> : IReadOnlyCollection<TElement>
    {
        bool Contains(TElement item);
    }

    public sealed class ReadOnlySet<TElement> : IReadOnlySet<TElement>
    {
        private readonly HashSet<TElement> _set;

        public ReadOnlySet(IEnumerable<TElement> elements)
        {
            // Duplicates collapse here, so Count can be smaller than the source's count; a null
            // source throws.
            _set = new HashSet<TElement>(elements);
        }

        public int Count
        {
            get { return _set.Count; }
        }

        public bool Contains(TElement item)
        {
            return _set.Contains(item);
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            return _set.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
