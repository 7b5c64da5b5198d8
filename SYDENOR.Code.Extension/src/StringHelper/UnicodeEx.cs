/*
 * Entry points for walking text by code point: a CharEnumerator is wrapped in a new
 * UnicodeEnumerator, while a string goes through a user-defined cast to UnicodeEnumerator.
 */
using System.Collections.Generic;

namespace SYDENOR.Code.Extension.StringHelper
{
    public static class UnicodeEx
    {
        public static IEnumerable<UnicodeCodePoint> GetCodePointEnumerator(this System.CharEnumerator @this)
        {
            return new UnicodeEnumerator(@this);
        }

        public static IEnumerable<UnicodeCodePoint> GetCodePointEnumerator(this string @this)
        {
            return (UnicodeEnumerator) @this;
        }
    }
}
