/*
 * Extension methods that read and toggle the Abstract and Static bits of a generated class's
 * MemberMode flags, leaving every other bit as it was.
 */
using SYDENOR.Code.Generator.Base.Members;

namespace SYDENOR.Code.Generator.Base.Classes {
    public static class IGenClassEx {
        public static bool IsAbstract(this IGenClass @this) {
            return @this.MemberMode.HasFlag(GenMemberMode.Abstract);
        }

        public static void SetAbstract(this IGenClass @this, bool @abstract) {
            if (@abstract) {
                @this.MemberMode |= GenMemberMode.Abstract;
            } else {
                // Masking with the complement clears only this bit; for example, Abstract|Static
                // becomes Static.
                @this.MemberMode &= ~GenMemberMode.Abstract;
            }
        }

        public static bool IsStatic(this IGenClass @this) {
            return @this.MemberMode.HasFlag(GenMemberMode.Static);
        }

        public static void SetStatic(this IGenClass @this, bool @static) {
            if (@static) {
                @this.MemberMode |= GenMemberMode.Static;
            } else {
                @this.MemberMode &= ~GenMemberMode.Static;
            }
        }
    }
}
