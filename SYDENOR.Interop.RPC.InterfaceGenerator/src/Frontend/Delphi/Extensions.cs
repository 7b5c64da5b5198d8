/*
 * Helpers for the Delphi frontend. The first attaches, under the language this converter reports,
 * an alias built from the parser's current unit and import settings. The second renders a type
 * tuple as a C# declaration and, when a .NET type is attached, rebuilds the native type from the
 * .NET element type. The third winds the parser back one state before writing an enum declaration.
 */
using System.IO;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.TypeHelper;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.CSharp;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend.Delphi {
    static class Extensions {
        public static void AddAlias<TMember>(this IMirror<TMember> @this, ParserState parserState, string name) {
            // Turns a missing parser state entry into null instead of calling ToString on it, so
            // unset import settings simply leave the alias field empty.
            System.Func<ParserStateType, string> stateOrNull = pType => {
                var state = parserState[pType];
                return state == null ? null : state.ToString();
            };
            // The alias is stored under the language ConverterBase reports for this class, not
            // under the language of the mirror's caller.
            Language currentLanguage = ConverterBase.GetCurrentLanguage(typeof(Extensions));
            ((IUserDefinedType)@this)[currentLanguage] = new Alias {
                Unit = stateOrNull(ParserStateType.Unit),
                Directory = stateOrNull(ParserStateType.ImportFrom),
                File = stateOrNull(ParserStateType.ImportFile),
                Assembly = stateOrNull(ParserStateType.ImportAssembly),
                Name = name,
                Extension = new System.Collections.Generic.Dictionary<string, string>(),
            };
        }

        internal static string ToCSDecl(this ITypeTuple @this, bool specificArrayDimensions = false) {
            var native = @this.Mirrored;
            string fullName = null;
            // A .NET type takes precedence over the mirrored one; if no native mirror can be built
            // from it, the bare .NET full name is returned instead.
            if (@this.DotNet != null) native = @this.GetNative(native, out fullName);
            return native == null ? fullName : native.ToCSDecl(specificArrayDimensions: specificArrayDimensions);
        }

        static IGenTypeMirror GetNative(this ITypeTuple @this, IGenTypeMirror mirror, out string fullName) {
            bool hasMirror = mirror != null;
            // Uses the innermost element type and adds '?' when the mirror is nullable; array
            // dimensions are then copied from the mirror, so an array mirror over an int element
            // becomes an Int32 type carrying the mirror's dimensions.
            fullName = @this.DotNet.GetDeepElementType().FullName + (hasMirror && mirror.IsNullable? "?" : "");
            var nativeType = GenTypeMirror.CreateFromDotNet(fullName).Mirrored;
            if (hasMirror && mirror.IsArrayType) nativeType.Dimensions.AddRange(mirror.Dimensions);
            return nativeType;
        }

        public static void WriteDeclaration(this IEnumMirror enumMirror, TextWriter writer, ParserState parserState) {
            if(enumMirror == null) throw new System.ArgumentNullException("enumMirror");
            // The parser state is set back to its previous value before the enum is written.
            parserState.State = parserState.PreviousState;
            enumMirror.WriteDeclaration(writer, 1);
        }
    }
}
