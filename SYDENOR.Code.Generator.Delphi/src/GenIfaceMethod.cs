/*
 * A method flagged as an interface method; the constructor sets InterfaceMethod, so clones built
 * by InternalClone carry the flag too.
 */
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenIfaceMethod : GenMethod
    {
        public GenIfaceMethod(string name, ITypeTuple returnType, GenMemberMode genMemberMode, IParameterTuple[] parameters)
            : base(name, returnType, genMemberMode, parameters)
        {
            this.InterfaceMethod = true;
        }

        protected override IGenMultiLine InternalClone()
        {
            // Parameters are copied into a new array, and a null list stays null.
            return new GenIfaceMethod(Identifier, ReturnType, Mode, Parameters == null ? null : Parameters.ToArray());
        }
    }
}
