/*
 * Namespace block of multi-line elements that has a name and accepts imports.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public interface IGenNamespace : IGenBlock<IGenMultiLine>
    {
        string NamespaceName { get; }

        void Add(IGenImport import);
    }
}
