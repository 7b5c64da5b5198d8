/*
 * Parses the comma-separated value list of a Delphi enum into members of an enum mirror. An entry
 * is either a name alone or name=value. The value may be a plain integer, or High(T) or Low(T),
 * which resolve through a Delphi type mirror to the limits of the corresponding .NET type.
 * ParseFields strips a closing ");" and reports whether one was present, so a definition can be
 * fed in pieces until the list ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Delphi;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Mirror {
    public static class IEnumMirrorEx {
        public static bool ParseFields(this IEnumMirror @this, string fieldSource) {
            bool hasEnd = fieldSource.EndsWith(");");
            if (hasEnd) fieldSource = fieldSource.Substring(0, fieldSource.Length - 2);
            // The query is lazy; members are built and added only as ForEach enumerates it.
            ExtractFromDelphi(fieldSource).ForEach(@this.Members.Add);
            return hasEnd;
        }

        private static IEnumerable<EnumValueSource> ExtractFromDelphi(string fieldSource) {
            // Empty entries from doubled or trailing commas are dropped, and each entry splits at
            // its first '=' only, so any later '=' stays in the value text.
            var singleDefinitions = fieldSource.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
            return singleDefinitions
                .Select(definition => new { definition, pair = definition.Split(new[] { '=' }, 2) })
                .Select(a => new {a, keySource = a.pair[0].TrimLowerCasePrefix() })
                .Select(a => new {a, key = (char.IsLetter(a.keySource[0]) ? "" : "_") + a.keySource })
                .Select(a => new {a, numberSource = (a.a.a.pair.Length == 2 ? a.a.a.pair[1] : null)})
                .Select(a => new { a, number = ParseNumber(a.numberSource) })
                .Select(a => new EnumValueSource(a.a.a.key, a.number));
        }

        const string HighOrLowGroup = "HighOrLow";
        const string TypeGroup = "Type";

        /// <summary>
        /// Group HighOrLow takes the text before '(' and Type the text inside the parentheses; with
        /// IgnorePatternWhitespace the spaces in the pattern are layout, not literal spaces.
        /// </summary>
        static readonly Regex ParseHighLow = new Regex(string.Format("(?<{0}>[^\\(]+) \\( (?<{1}>[^\\)]+) \\)", HighOrLowGroup, TypeGroup), RegexOptions.IgnorePatternWhitespace | RegexOptions.CultureInvariant);
        

        /// <summary>
        /// Returns null when there is no value text or it is not recognised; a plain integer is
        /// tried first and tolerates surrounding whitespace, e.g. " 5" gives 5.
        /// </summary>
        static long? ParseNumber(string toParse) {
            if(toParse == null) return null;
            long value;
            if(long.TryParse(toParse, out value)) return value;
            var match = ParseHighLow.Match(toParse);
            if(match.Success) {
                // The word is lowercased, so "HIGH(Byte)" and "high(Byte)" both select the maximum
                // of the mapped .NET type.
                string type = match.Groups[HighOrLowGroup].Value.ToLowerInvariant();
                var delphiType = GenTypeMirror.CreateFromDelphi(match.Groups[TypeGroup].Value);
                switch(type) {
                    case "high":
                        return delphiType.DotNet.GetMaxValue();
                    case "low":
                        return delphiType.DotNet.GetMinValue();
                }
            }
            return null;
        }
    }
}
