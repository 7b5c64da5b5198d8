/*
 * Common base for the interface generators: it keeps the GeneratorImplementation entry each
 * generator was constructed from and leaves Generate and IsADTTransformation to subclasses.
 */
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators
{
    public abstract class GeneratorBase : IGenerator, IExtensibleEnum<GeneratorImplementation>
    {
        public abstract SYDENOR.Code.Generator.Base.Modules.IGenModule Generate(SYDENOR.Interop.RPC.InterfaceGenerator.Backend.IBackend @this, SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser.IParser parser, SYDENOR.Code.Generator.Base.Modules.IGenModule genModule);
        public abstract bool IsADTTransformation { get; }

        protected GeneratorBase(GeneratorImplementation generatorImplementation)
        {
            // Only the constructor assigns this value.
            InitializedFrom = generatorImplementation;
        }

        public GeneratorImplementation InitializedFrom { get; private set; }

        /// <summary>
        /// Not virtual, so every generator derived from this base reports itself cachable.
        /// </summary>
        public bool IsCachable
        {
            get { return true; }
        }
    }
}
