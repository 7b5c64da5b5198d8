/*
 * Builds field declarations for generated classes. GetFieldDecl wraps a type and name into a field
 * declaration, and AddFieldDecl adds one to the chosen visibility section, private by default, and
 * returns the class for chaining.
 */
using SYDENOR.Code.Generator.Base;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Delphi;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    public static class ClassHelper
    {
        public static GenFieldDecl GetFieldDecl(string name, ITypeTuple type)
        {
            return new GenFieldDecl(new ParameterTuple(type, name));
        }

        public static IGenClass AddFieldDecl(this IGenClass @class, string name, ITypeTuple type, GenSectionKind visibility = GenSectionKind.Private)
        {
            @class[visibility].Add(GetFieldDecl(name, type));
            return @class;
        }
    }
}
