/*
 * Builds "define-..." type names from mirror types or from plain names.
 */
using System;
using SYDENOR.Code.Extension.StringHelper;

namespace SYDENOR.Code.Generator.Base.MirroringSupport {
    public static class BaseMirror {
        internal static string GetSpecificTypeNamePart(this Type type) {
            // For the interface IEnumMirror, trimming "Mirror" and lowercasing gives "ienum", and
            // dropping the leading "i" gives "enum", so the result is "define-enum".
            var namePart = type.Name.TrimEnd("Mirror").ToLowerInvariant();
            return type.IsInterface ? namePart.Substring(1) : namePart;
        }

        public static string DefineTypeName(Type type) {
            return DefineTypeName(type.GetSpecificTypeNamePart());
        }

        public static string DefineTypeName(string typeName) {
            return string.Format("define-{0}", typeName);
        }
    }
}
