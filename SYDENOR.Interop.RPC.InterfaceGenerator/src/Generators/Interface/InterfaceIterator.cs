/*
 * Emits one RPC interface into a namespace. It creates the interface and marks it with the export
 * marker and the interface GUID. It then adds each parsed method's declarations through
 * MethodDeclaration. Only after that is the interface itself added to the namespace.
 */
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Generator.Base;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Delphi;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Code.Generator.Base.Classes;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.Interface
{
    internal static class InterfaceIterator
    {
        public static void IterateInterfaces([NotNull] this IBackend @this, [NotNull] IParser parser, [NotNull] IGenNamespace genNamespace, IGenClass constants, string ifaceName)
        {
            var iface = @this.CreateInterface(genNamespace, ifaceName, true);
            iface.Attributes.AddIfNotNull(@this.CreateMarkerAttribute<RPCExportAttribute>());
            iface.Attributes.AddIfNotNull(@this.CreateGuidAttribute(parser.IfaceGuid));

            // Each method's delegates, aliases and constants are added to genNamespace directly,
            // ahead of the interface that is added below.
            parser.IfaceMethodTable.SelectMany(method => method.Value).ForEach(
                decl => MethodDeclaration.CreateMethodInterfaceDeclaration(@this, iface, genNamespace, decl, constants)
            );

            genNamespace.Add(iface);
        }
    }
}
