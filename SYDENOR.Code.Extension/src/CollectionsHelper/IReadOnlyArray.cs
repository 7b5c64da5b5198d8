/*
 * Declares a marker interface for read-only indexed lists, adding no members.
 */
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.CollectionsHelper
{
    public interface IReadOnlyArray<TElement> : IReadOnlyList<TElement>
    {
    }
}
