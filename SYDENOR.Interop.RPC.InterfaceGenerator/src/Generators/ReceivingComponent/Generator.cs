using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.Shared;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.ReceivingComponent
{
    /// <summary>
    /// Builds the receiver component: an event and an unpacker for each interface method, plus
    /// register support.
    /// </summary>
    [UsedImplicitly]
    internal class Generator : GeneratorBase
    {
        public Generator(GeneratorImplementation generatorImplementation)
            : base(generatorImplementation)
        {
        }

        public override IGenModule Generate(IBackend @this, IParser parser, IGenModule genModule)
        {
            // This generator always builds its own module, so a passed-in module is rejected.
            if (genModule != null)
                throw new ArgumentException(@"this method requires to build a new module!", "genModule");

            string nameSpace;
            var name = @this.GetNameOfIfaceAndNamespace(parser.Name, out nameSpace);

            var componentName = @this.GetNameOfComponent(name, "Receiver");
            var genNamespace = @this.GetModuleAndNamespace(nameSpace, componentName, out genModule);

            // create alias for standard types
            Reference.AddStandardEnumUsings(@this, genNamespace);

            // create alias for standard types
            @this.AddStdUsings(genModule);

            var @class = @this.CreateCompontentClass(name, componentName, RPCExportTarget.Receiver, genNamespace);

            // Only the callee type ID here; the sender side also adds a caller type ID.
            var guidConsts = new[]
                             {
                                 // create a namespace level guid for the interface, so the components can be registered globally
                                 @this.CeateGuidConst(GuidIndex.CalleeTypeID, genNamespace, name, parser.IfaceGuid)
                             };

            // create method signature and multicast event for each method
            var registerMethodGuids = new List<Guid>();

            var unpackerParams = @this.GetUnpackerDelegateParams();
            // Computed once and shared by all unpackers.
            var maxParameterArrayDimensions = unpackerParams.MaxNumberOfArrayDimensions();

            foreach (var decl in parser
                .IfaceMethodTable
                .SelectMany(method => method.Value))
            {
                // parameter without the Result value! in the unpacker we use this directly 
                var parameters = // cut of the returnValue!
                    decl.Parameters.ToArray(0, 0);


                @this.CreateEvent(@class, decl, parameters);

                // create unpackMethod

                // a) create private unpacker method, which expects the method id, 
                //    i) checks the guid, if it is correct, 
                //   ii) convert the native types to high level ones by using conversion functions
                //  iii) calls the high level receive method
                var unpacker = @this.CreateUnpackerMethod(decl, decl.OverloadedName,
                    maxParameterArrayDimensions, unpackerParams);

                var guids = guidConsts.ToList();

                guids.Add(@this.CeateGuidConst(GuidIndex.MethodID, genNamespace, name, decl.Guid));

                // Collected for the register method built after the loop.
                registerMethodGuids.Add(decl.Guid);

                // ReSharper disable once PossibleMultipleEnumeration
                @this.CreateUnpackerBody(decl, decl.ReturnType, unpacker, parameters);

                // The unpacker is added only after its body is built.
                @class.Add(unpacker);
            }

            // add class to module, create register method, unregister method and export method for merging this module together with others
            @this.CreateComponentSupport(genNamespace, name, @class, registerMethodGuids, guidConsts);

            return genModule;
        }

        public override bool IsADTTransformation
        {
            get { return false; }
        }
    }
}
