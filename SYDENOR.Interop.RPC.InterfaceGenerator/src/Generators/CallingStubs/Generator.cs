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
            if (genModule != null)
            {
                throw new ArgumentException(Resources.Generator_Generate_This_method_requires_to_build_a_new_module_, "genModule");
            }

            string fileName;
            var ifaceName = @this.GetNameOfIfaceAndNamespace(parser.Name, out fileName);
            var senderName = @this.GetNameOfComponent(ifaceName, "Sender");

            var namespace_ = @this.GetModuleAndNamespace(fileName, senderName, out genModule);
            Reference.AddStandardEnumUsings(@this, namespace_);
            @this.AddStdUsings(genModule);

            var snd = @this.CreateCompontentClass(ifaceName, senderName, RPCExportTarget.Sender, namespace_);
            snd.Attributes.AddIfNotNull(@this.CreateGuidAttribute(parser.SenderGuid));

            var guidsPair = new[]
            {
                @this.CeateGuidConst(GuidIndex.CalleeTypeID, namespace_, ifaceName, parser.IfaceGuid),
                @this.CeateGuidConst(GuidIndex.CallerTypeID, namespace_, ifaceName, parser.SenderGuid),
            };

            var guids = new List<Guid>();
            var unpackerParams = @this.GetUnpackerDelegateParams();
            foreach (var method in parser.IfaceMethodTable.SelectMany(method => method.Value))
            {
                Serializers.CreateFireMethod(@this, ifaceName, snd, method, guidsPair, unpackerParams, guids);
            }

            @this.CreateComponentSupport(namespace_, ifaceName, snd, guids, guidsPair);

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
