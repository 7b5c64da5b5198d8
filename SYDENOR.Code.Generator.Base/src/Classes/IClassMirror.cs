/*
 * Mirror contract for classes: an IADTMirror tagged by MirrorInterfaceFor with the Class support
 * level.
 */
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Infrastructure;

namespace SYDENOR.Code.Generator.Base.Classes
{
    [MirrorInterfaceFor(JSONRttiSupportLevel.Class)]
    public interface IClassMirror : IADTMirror
    {
    }
}
