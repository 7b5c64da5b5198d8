/*
 * Contract for an assignment: a typed left-hand side name and a multi-line right-hand side.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.StructuredStatements
{
    public interface IGenAssignment : IGenMultiLine
    {
        IGenTypeMirror Type { get; set; }

        string LeftHandSide { get; set; }

        IGenMultiLine RightHandSide { get; set; }
    }
}
