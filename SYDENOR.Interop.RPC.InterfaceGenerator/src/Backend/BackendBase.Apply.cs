using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Modules;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend
{
    public abstract partial class BackendBase
    {
        // binds a freshly created element to the namespace it is generated for (its methods go to that namespace's
        // implementation); the caller adds the element to the namespace once it is complete
        protected static TElement Apply<TElement>(IGenNamespace genNamespace, TElement element) where TElement : IGenMultiLine
        {
            // An element that is not an IGenNamespaceElement<IGenMultiLine> is returned unchanged,
            // with no namespace bound to it.
            var namespaceElement = element as IGenNamespaceElement<IGenMultiLine>;
            if (namespaceElement != null)
            {
                namespaceElement.Namespace = genNamespace;
            }
            return element;
        }
    }
}
