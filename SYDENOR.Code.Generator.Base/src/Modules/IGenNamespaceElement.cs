/*
 * Block that lives inside a namespace and keeps a settable link to that namespace.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Modules
{
    public interface IGenNamespaceElement<TElement> : IGenBlock<TElement>
        where TElement : IDeepCloneable<TElement>, IIdentifiable
    {
        IGenNamespace Namespace { get; set; }
    }
}
