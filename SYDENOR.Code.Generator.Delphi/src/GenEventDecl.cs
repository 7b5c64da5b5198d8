/*
 * Declares an event as a property typed by its delegate; Public is ORed into whatever mode the
 * caller passes, so that flag is always set.
 */
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenEventDecl : GenProperty
    {
        public GenEventDecl(string name, ITypeTuple delegateType, GenMemberMode mode, params IGenPropertyGetterOrSetter[] getterOrSetters)
            : base(name, delegateType, mode | GenMemberMode.Public, getterOrSetters)
        {
        }
    }
}
