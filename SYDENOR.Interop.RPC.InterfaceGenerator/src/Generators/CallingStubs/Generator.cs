/*
 * Builds a new module holding the sender side of an RPC interface from a backend and a parsed
 * definition. Generate derives the interface and namespace from the parser's name and creates a
 * sender component class tagged with the sender GUID. It then creates one fire method per declared
 * method. All of these share one pair of type-ID GUID constants and one GUID list, which
 * CreateComponentSupport receives at the end. The generator reports that it is not an ADT
 * transformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.InterfaceGenerator.Properties;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.CallingStubs
{
    [UsedImplicitly]
    class Generator : GeneratorBase
    {
        public Generator(GeneratorImplementation generatorImplementation) : base(generatorImplementation)
        {
        }

        public override IGenModule Generate([NotNull] IBackend @this, [NotNull] IParser parser, IGenModule genModule)
        {
            // Callers must pass null, because the module is created below through the out
            // parameter of GetModuleAndNamespace.
            if (genModule != null)
            {
                throw new ArgumentException(Resources.Generator_Generate_This_method_requires_to_build_a_new_module_, "genModule");
            }

            string nameSpace;
            var ifaceName = @this.GetNameOfIfaceAndNamespace(parser.Name, out nameSpace);
            var senderName = @this.GetNameOfComponent(ifaceName, "Sender");

            var genNamespace = @this.GetModuleAndNamespace(nameSpace, senderName, out genModule);
            Reference.AddStandardEnumUsings(@this, genNamespace);
            @this.AddStdUsings(genModule);

            var sender = @this.CreateCompontentClass(ifaceName, senderName, RPCExportTarget.Sender, genNamespace);
            sender.Attributes.AddIfNotNull(@this.CreateGuidAttribute(parser.SenderGuid));

            // The callee type ID comes from the interface GUID and the caller type ID from the
            // sender GUID. Every fire method and the component support receive this same pair.
            var guidsPair = new[]
            {
                @this.CeateGuidConst(GuidIndex.CalleeTypeID, genNamespace, ifaceName, parser.IfaceGuid),
                @this.CeateGuidConst(GuidIndex.CallerTypeID, genNamespace, ifaceName, parser.SenderGuid),
            };

            // One list is passed to each CreateFireMethod call and afterwards to
            // CreateComponentSupport, so component support has to run after the loop.
            var guids = new List<Guid>();
            var unpackerParams = @this.GetUnpackerDelegateParams();
            // Each table entry holds a collection of declarations, and these are flattened into
            // one sequence in table order.
            foreach (var method in parser.IfaceMethodTable.SelectMany(method => method.Value))
            {
                Serializers.CreateFireMethod(@this, ifaceName, sender, method, guidsPair, unpackerParams, guids);
            }

            @this.CreateComponentSupport(genNamespace, ifaceName, sender, guids, guidsPair);

            return genModule;
        }

        public override bool IsADTTransformation
        {
            get
            {
                return false;
            }
        }
    }
}
