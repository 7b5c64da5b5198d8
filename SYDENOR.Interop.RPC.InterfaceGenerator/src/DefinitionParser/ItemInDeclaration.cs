/*
 * Immutable pairing of a method declaration with one data item belonging to it, set once by the
 * constructor and read through readonly fields.
 */
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Data.Yaml;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser
{
    internal struct ItemInDeclaration
    {
        public readonly IDeclaration Declaration;
        public readonly IDataItem Value;

        public ItemInDeclaration(IDeclaration declaration, IDataItem value)
        :this()
        {
            this.Declaration = declaration;
            this.Value = value;
        }
    }
}
