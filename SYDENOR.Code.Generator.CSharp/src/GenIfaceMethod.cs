/*
 * Method signature inside an interface, ending with ";" and no body.
 */
using System;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenIfaceMethod : GenMethod
    {
        public GenIfaceMethod(string name, ITypeTuple returnType, params IParameterTuple[] parameters)
            : base(name, returnType, default(GenMemberMode), parameters)
        {
            // InterfaceMethod makes GenMethod end the line with ";" instead of " {".
            InterfaceMethod = true;
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }

        protected override IGenLine BlockEnd(int indent)
        {
            // The closing brace is replaced by an empty line.
            return BaseLine.EmptyNewline;
        }
    }
}
