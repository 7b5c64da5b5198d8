/*
 * Provides a helper that reuses a module whose namespace already matches and otherwise creates a
 * new one.
 */
using JetBrains.Annotations;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.Shared;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators
{
    public static class Shared
    {
        /* creates module namespace lazily without creating alias for package types! */
        // ReSharper disable once ParameterHidesMember
        public static void CreateModuleAndNamespaceLazily([NotNull] this IBackend @this, IParser parser, string nameSpace,
            ref IGenModule module, out IGenNamespace @namespace)
        {
            // Reuse needs a non-null module with a namespace of exactly this name; otherwise the
            // ref module is replaced by a new one named after the parser's fully qualified name,
            // and the caller's old module reference is dropped.
            if (module != null && module.Namespace != null && module.Namespace.NamespaceName == nameSpace)
            {
                @namespace = module.Namespace;
            }
            else
            {
                @namespace = @this.GetModuleAndNamespace(nameSpace, parser.Name.FullyQualified, out module);
                @this.AddStdUsings(module);
            }
        }
    }
}
