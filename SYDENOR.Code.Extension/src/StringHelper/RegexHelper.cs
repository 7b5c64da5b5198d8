using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SYDENOR.Code.Extension.StringHelper
{
    public static class RegexHelper
    {
        public static KeyValuePair<Regex, MatchEvaluator> CreateRegexEvaluator(string pattern, Func<Match, string> evaluator)
        {
            // The regex is built once here, so the pair can be reused across calls.
            return new KeyValuePair<Regex, MatchEvaluator>(new Regex(pattern), new MatchEvaluator(evaluator));
        }

        /// <summary>
        ///   Applies the replacements in order, again and again until the text no longer changes.
        /// </summary>
        public static string RecursiveReplace(this string @this, params KeyValuePair<Regex, MatchEvaluator>[] replacements)
        {
            string previous;
            do
            {
                previous = @this;
                // Each replacement sees the output of the one before. Looping stops only when a
                // full pass changes nothing, so the replacements must reach a fixed point.
                @this = replacements.Aggregate(@this, (text, replacement) => replacement.Key.Replace(text, replacement.Value));
            }
            while (@this != previous);
            return @this;
        }

        /// <summary>
        ///   Applies each {pattern, replacement} pair in order, again and again until the text no longer changes.
        /// </summary>
        public static StringBuilder RecursiveReplace(StringBuilder text, string[][] patternAndReplacements)
        {
            string previous, current = text.ToString();
            do
            {
                previous = current;
                // Each pair is {pattern, replacement}, and patterns are parsed again on every
                // pass.
                current = patternAndReplacements.Aggregate(current, (input, pair) => Regex.Replace(input, pair[0], pair[1]));
            }
            while (current != previous);
            // The given builder is cleared, refilled and returned for chaining.
            return text.Clear().Append(current);
        }

        public static bool TryMatch(this Regex @this, string input, out Match match)
        {
            // A failed match is still returned, with Success false.
            match = @this.Match(input);
            return match.Success;
        }
    }
}
