/*
 * Filter contract: Applies says whether a type tuple should be handled, and Filter returns the
 * replacement tuple.
 */
using System;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    public interface ITypeTupleFilter
    {
        Boolean Applies(ITypeTuple typeTuple);

        ITypeTuple Filter(ITypeTuple typeTuple);
    }
}
