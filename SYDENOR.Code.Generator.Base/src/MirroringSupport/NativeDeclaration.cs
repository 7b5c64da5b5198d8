/*
 * Registry of per-language functions that render a type mirror as native type text; a language
 * must be registered before GetNativeString is called for it.
 */
using System.Collections.Generic;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.MirroringSupport {
    public static class NativeDeclaration {
        private static readonly Dictionary<Language, ValueOfLanguage> MethodTable = new Dictionary<Language, ValueOfLanguage>();

        public static void Register(this Language language, ValueOfLanguage valueOfLanguage) {
            // Registering the same language again replaces its earlier function.
            MethodTable[language] = valueOfLanguage;
        }

        public static string GetNativeString(this Language language, IGenTypeMirror mirror, bool stripNamespace = false, bool specificArrayDimensions = false, IAlias typeNameAlias = null) {
            // An unregistered language makes the dictionary lookup throw KeyNotFoundException.
            return MethodTable[language](mirror, language, stripNamespace, specificArrayDimensions, typeNameAlias);
        }
    }
}
