/*
 * Treats strings and multi-line generators as code, and renders an object as code through
 * IGenMultiLine.ToCode when it is one, otherwise through ToString.
 */
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Code.Generator.Base.GenerateSupport {
    public static class CodeEx {
        public static bool IsCode(this object @this) {
            return @this is string || @this is IGenMultiLine;
        }

        public static string ToCode(this object @this) {
            return @this.IfAs<IGenMultiLine, string>(pMultiLine => pMultiLine.ToCode(), pObj => pObj.ToString());
        }
    }
}
