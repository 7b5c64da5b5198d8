/*
 * Extension that turns an enum value into C# source text that names each set member through the
 * enum's full type name, so the result compiles as an expression.
 */
using System;
using System.Text.RegularExpressions;

namespace SYDENOR.Code.Generator.CSharp
{
    public static class EnumHelpers
    {
        public static string ToCSValue(this Enum enumValue)
        {
            string typeName = enumValue.GetType().FullName;
            // Flag separators become "|" and each word is rewritten: for "Read, Write" this gives
            // "T.Read|T.Write" (T being the full type name), while a value with no named member,
            // such as "5" or "-1", becomes a cast like "(T)(5)".
            return new Regex(@"-?\w+").Replace(enumValue.ToString()
                                                   .Replace(',', '|'), m => char.IsDigit(m.Value[0]) || m.Value[0] == '-'
                                                                                ? "(" + typeName + ")(" + m.Value + ")"
                                                                                : typeName + "." + m.Value);
        }
    }
}
