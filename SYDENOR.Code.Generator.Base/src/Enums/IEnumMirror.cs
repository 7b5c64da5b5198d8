/*
 * Mirror contract whose mirrored items are EnumValueSource values, adding no members.
 */
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Enums
{
    public interface IEnumMirror : IMirror<EnumValueSource>
    {
    }
}
