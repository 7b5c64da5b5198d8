/*
 * Multi-line element that is guarded by a condition string.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.StructuredStatements
{
    public interface IGenConditional : IGenMultiLine
    {
        string Condition { get; }
    }
}
