/*
 * Emits a parsed definition's constants and aliases into a constants class of its namespace,
 * creating the module and namespace only when needed and skipping definitions whose name is an
 * interface name.
 */
using JetBrains.Annotations;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.Typedefs
{
    [UsedImplicitly]
    class Generator : GeneratorBase
    {
        public Generator(GeneratorImplementation generatorImplementation)
            : base(generatorImplementation)
        {
        }

        public override IGenModule Generate(IBackend @this, IParser parser, IGenModule genModule)
        {
            string nameSpace;
            var ifaceName = @this.GetNameOfIfaceAndNamespace(parser.Name, out nameSpace);
            if (@this.IsInterfaceName(ifaceName))
                return null;
            nameSpace = @this.GetNamespaceIdentifier(nameSpace, ifaceName);
            SYDENOR.Code.Generator.Base.Modules.IGenNamespace ns;
            // genModule is passed by ref and may be replaced by a newly created module, which is
            // what gets returned.
            Shared.CreateModuleAndNamespaceLazily(@this, parser, nameSpace, ref genModule, out ns);
            SYDENOR.Code.Generator.Base.Classes.IGenClass constants;
            // Aliases are added only together with constants, when a constants class is available;
            // otherwise the module is returned without either.
            if (@this.TryConstantClass(ns, ifaceName, out constants))
            {
                @this.AddConstants(constants, parser.Constants);
                @this.AddAliases(genModule, true, parser.Aliases);
            }
            return genModule;
        }

        public override bool IsADTTransformation
        {
            get { return true; }
        }
    }
}
