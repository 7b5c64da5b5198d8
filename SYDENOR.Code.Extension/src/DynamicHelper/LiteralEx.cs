/*
 * Renders a runtime value as C# literal text: strings and chars are quoted and escaped, enums are
 * qualified by their type name, and numbers are written in the invariant culture with the suffix
 * their type needs.
 */
using System;
using System.Globalization;
using System.Text;

namespace SYDENOR.Code.Extension.DynamicHelper
{
    public static class LiteralEx
    {
        /// <returns>the C# literal of the value, e.g. "text" with escapes, 'c', 5L, 1.5F, true, null, Color.Red</returns>
        public static string ToLiteral(this object @this)
        {
            if (@this == null)
                return "null";
            if (@this is string)
                return Escape((string)@this, '"');
            if (@this is char)
                return Escape(@this.ToString(), '\'');
            if (@this is bool)
                return (bool)@this ? "true" : "false";
            // The enum's string form follows its type's simple name, without namespace, e.g.
            // Color.Red.
            if (@this is Enum)
                return @this.GetType().Name + "." + @this;

            string suffix;
            string keyword;
            // Integral types take their suffix from Integral; otherwise float, double and decimal
            // get F, D and M, and anything else gets none, e.g. 1.5f gives "1.5F" and 5L gives
            // "5L".
            if (!@this.GetType().TryToIntegralType(out keyword, out suffix))
                suffix = @this is float ? "F" : @this is double ? "D" : @this is decimal ? "M" : "";
            return Convert.ToString(@this, CultureInfo.InvariantCulture) + suffix;
        }

        private static string Escape(string text, char quote)
        {
            var builder = new StringBuilder().Append(quote);
            foreach (char c in text)
            {
                switch (c)
                {
                    case '\\': builder.Append(@"\\"); break;
                    case '\0': builder.Append(@"\0"); break;
                    case '\n': builder.Append(@"\n"); break;
                    case '\r': builder.Append(@"\r"); break;
                    case '\t': builder.Append(@"\t"); break;
                    default:
                        // Only the delimiting quote is escaped, so a double quote stays bare
                        // inside a char literal and an apostrophe stays bare inside a string.
                        if (c == quote)
                            builder.Append('\\');
                        builder.Append(c);
                        break;
                }
            }
            return builder.Append(quote).ToString();
        }
    }
}
