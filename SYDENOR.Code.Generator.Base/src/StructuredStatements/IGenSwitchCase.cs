/*
 * Deep-cloneable, identifiable switch case with its argument and a concrete block of multi-line
 * statements as its body.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.StructuredStatements
{
    public interface IGenSwitchCase : IDeepCloneable<IGenSwitchCase>, IIdentifiable
    {
        string CaseArgument { get; }

        BaseBlock<IGenMultiLine> Body { get; }
    }
}
