/*
 * Pairs a generated property with the field declaration that backs it.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Methods
{
    public interface IPropertyTuple
    {
        IGenProperty Property { get; }

        IGenMultiLine FieldDeclaration { get; }
    }
}
