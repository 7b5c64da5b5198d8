/*
 * Turns member and parameter modes into Delphi keywords. A Static plus Readonly member of a
 * primitive or String type becomes "const"; otherwise each set flag is written lower-case, with
 * Static spelt "class", and joined by spaces.
 */
using System;
using System.Linq;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;

namespace SYDENOR.Code.Generator.Delphi
{
    public static class GenMemberModeHelpers
    {
        public static string ToDelphiDecl(this GenMemberMode modes, ITypeTuple type = null)
        {
            // A non-null result here replaces the flag list entirely.
            var delphiTypeDecl = SpecialHandlingOnConst(modes, type);

            if (delphiTypeDecl != null)
            {
                return delphiTypeDecl;
            }

            var selectedItems = EnumEx.GetDistinctEnumMembers<GenMemberMode>()
                .Where(mode => mode != GenMemberMode.None)
                .Where(mode => modes.HasFlag(mode))
                .Select(mode => mode == GenMemberMode.Static ? "class" : mode.ToStableName().ToLowerInvariant());

            return string.Join(" ", selectedItems);
        }

        private static string SpecialHandlingOnConst(GenMemberMode modes, ITypeTuple type)
        {
            // HasFlag with the combined value needs both bits; Static alone, a null type or a
            // non-primitive type falls through to the flag list.
            return modes.HasFlag(GenMemberMode.Static | GenMemberMode.Readonly) && (type != null)
                       ? IsPrimitiveTypeOrString(type) ? "const" : null
                       : null;
        }

        private static bool IsPrimitiveTypeOrString(ITypeTuple type)
        {
            return type.Mirrored.IsPrimitive || type.Equals(GenTypeMirror.String);
        }

        public static string ToDelphiDecl(this GenPassMode mode)
        {
            // AsIs maps to no keyword and Ref to "var"; any other mode throws
            // NotSupportedException.
            switch (mode)
            {
                case GenPassMode.AsIs:
                    return "";

                case GenPassMode.Ref:
                    return "var";

                default:
                    throw new NotSupportedException("mode cannot be: " + mode);
            }
        }
    }
}
