using System;
using System.Collections;
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.StringHelper
{
    /// <summary> The code points of UTF-16 text: a surrogate pair gives one code point, a lone surrogate its own unit. </summary>
    public class UnicodeEnumerator : IEnumerable<UnicodeCodePoint>
    {
        /// <summary>
        /// This enumerator is never advanced itself; each enumeration works on a clone.
        /// </summary>
        private readonly CharEnumerator _chars;

        public UnicodeEnumerator(CharEnumerator enumerator) { _chars = enumerator; }

        /// <summary>
        /// A fresh string enumerator stands before the first char, so the whole text is covered.
        /// </summary>
        public static explicit operator UnicodeEnumerator(string text) { return new UnicodeEnumerator(text.GetEnumerator()); }

        public IEnumerator<UnicodeCodePoint> GetEnumerator()
        {
            // enumerate a copy, so each enumeration starts where the given enumerator stands:
            var chars = (CharEnumerator)_chars.Clone();
            bool pending = chars.MoveNext();
            while (pending)
            {
                char unit = chars.Current;
                // This looks ahead one unit to see whether a low surrogate pairs with this one.
                pending = chars.MoveNext();
                // If no pair forms, the lookahead unit stays current and is read first in the next
                // round.
                if (char.IsHighSurrogate(unit) && pending && char.IsLowSurrogate(chars.Current))
                {
                    yield return new UnicodeCodePoint(char.ConvertToUtf32(unit, chars.Current));
                    // Both units are used, so the loop moves past the low surrogate.
                    pending = chars.MoveNext();
                }
                else
                    yield return new UnicodeCodePoint(unit);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
