/*
 * Mirror contract for ADTs whose mirrored items are NameTypePair values.
 */
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.ADT
{
    public interface IADTMirror : IMirror<NameTypePair>
    {
    }
}
