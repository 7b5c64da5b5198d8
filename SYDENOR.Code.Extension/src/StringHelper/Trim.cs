using System;

namespace SYDENOR.Code.Extension.StringHelper
{
    public static class Trim
    {
        /// <summary>Removes one <paramref name="prefix"/> from the start, if there.</summary>
        public static string TrimStart(string text, string prefix)
        {
            // The match is ordinal and removes one prefix only. "--x" with "-" gives "-x".
            return !string.IsNullOrEmpty(prefix) && text.StartsWith(prefix, StringComparison.Ordinal)
                ? text.Substring(prefix.Length)
                : text;
        }
    }
}
