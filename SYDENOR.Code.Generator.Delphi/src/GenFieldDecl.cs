/*
 * Declares a Delphi field or variable as "Name : Type" by reusing the assignment element with a
 * colon as the operator.
 */
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenFieldDecl : GenAssignment
    {
        public GenFieldDecl(IParameterTuple tuple)
            : base(tuple.Name,new GenAnonBody(tuple.Type.DelphiMethodCompatibleName()))
        {}
        protected override string AssignmentOperator()
        {
            return ":";
        }
    }
}
