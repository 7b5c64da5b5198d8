/*
 * Names the generator kinds and declares their shared contract. Generate takes a backend, a parser
 * and a module, and returns a module. IsADTTransformation reports a Boolean for each generator.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators
{
    public enum GeneratorImplementation
    {
        CallingStubs,
        /// <summary>
        /// UsedImplicitly stops code inspection from reporting these members as unused.
        /// </summary>
        [UsedImplicitly]
        Enumerations,
        Interface,
        ReceivingComponent,
        [UsedImplicitly]
        AbstractDataTypes,
        [UsedImplicitly]
        Typedefs,
    }

    public interface IGenerator : IExtensibleEnum<GeneratorImplementation>
    {
        SYDENOR.Code.Generator.Base.Modules.IGenModule Generate(IBackend @this, IParser parser, 
                                                   SYDENOR.Code.Generator.Base.Modules.IGenModule genModule);

        Boolean IsADTTransformation { get; }
    }
}
