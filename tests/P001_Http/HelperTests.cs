/*
 * Exercises several small extension helpers with xUnit: MIME type parsing with quality values,
 * UTF-16 to code point enumeration, whole-word regex fragments, search result events, debug
 * strings, and a reflection-built table of delegates. Each test builds its own input and checks
 * only observable results, so the tests share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using SYDENOR.Code.Extension.DebuggingHelper;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.ExReg;
using SYDENOR.Code.Extension.HttpHelper;
using SYDENOR.Code.Extension.SearchHelper;
using SYDENOR.Code.Extension.StringHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Http
{
    public class HelperTests
    {
        /// <summary>
        /// Each row gives the input, the text ToString must return, the expected validity and the q
        /// value, which is 1.0 when none is written. In the fifth row the parser does not know the
        /// top-level type, so it is written back as "unknown" and flagged invalid. In the last row
        /// a q of 2 is kept as 2.0, but it is dropped from the text and the type is flagged
        /// invalid.
        /// </summary>
        [Theory]
        [InlineData("text/html", "text/html", true, 1.0f)]
        [InlineData("application/json;q=0.5", "application/json;q=0.5", true, 0.5f)]
        [InlineData("text/plain;q=0.25;charset=utf-8", "text/plain;q=0.25;charset=utf-8", true, 0.25f)]
        [InlineData("*/*;q=0.8", "*/*;q=0.8", true, 0.8f)]
        [InlineData("image/png", "unknown/png", false, 1.0f)]
        [InlineData("text/html;q=2", "text/html", false, 2.0f)]
        public void MimeTypeParsesAndFormats(string text, string formatted, bool valid, float q)
        {
            MimeType type = MimeType.Parse(text);
            Assert.Equal(formatted, type.ToString());
            Assert.Equal(valid, type.IsValid);
            Assert.Equal(q, type.QValue);
            Assert.True(!valid || new MimeType(formatted).IsValid); // a valid type reads back from its text
        }

        /// <summary>
        /// Unpaired surrogates are neither dropped nor replaced. Each one comes out as a code point
        /// with its own value, so the output has one entry per input unit, minus one for each pair.
        /// </summary>
        [Theory]
        [InlineData(new[] { 0x61, 0xD83D, 0xDE00, 0x62 }, new[] { 0x61, 0x1F600, 0x62 })]   // surrogate pair -> one code point
        [InlineData(new[] { 0xD83D, 0x78 }, new[] { 0xD83D, 0x78 })]                       // lone high surrogate
        [InlineData(new[] { 0x78, 0xDE00 }, new[] { 0x78, 0xDE00 })]                       // lone low surrogate
        [InlineData(new[] { 0xD83D }, new[] { 0xD83D })]                                   // high surrogate at the end
        public void UnicodeExGivesCodePoints(int[] utf16, int[] codePoints)
        {
            // Casting each int to char puts the exact UTF-16 units into the string, paired or not.
            var text = new string(utf16.Select(unit => (char)unit).ToArray());
            Assert.Equal(codePoints, text.GetCodePointEnumerator().Select(point => point.Value));
            // Concatenating the code points must rebuild the original text exactly, so each code
            // point's ToString gives back its one or two UTF-16 units, lone surrogates included.
            Assert.Equal(text, string.Concat(text.GetCodePointEnumerator()));
        }

        [Fact]
        public void UnicodeExStartsWhereTheCharEnumeratorStands()
        {
            // The literal is one surrogate pair followed by 'z'.
            CharEnumerator chars = "\U0001F600z".GetEnumerator();
            chars.MoveNext(); // on the high surrogate: what follows is a lone low surrogate
            // The sequence starts with the char after the enumerator's current one, so the low
            // surrogate is seen without its partner.
            IEnumerable<UnicodeCodePoint> points = chars.GetCodePointEnumerator();
            Assert.Equal(new[] { 0xDE00, 0x7A }, points.Select(point => point.Value));
            // Counting walks the sequence a second time and still finds two items, so the sequence
            // can be iterated more than once.
            Assert.Equal(2, points.Count()); // enumerable again
        }

        /// <summary>
        /// Without verbatim, the word matches only as a whole word: "cat" matches in "a cat sat"
        /// but not inside "concatenate". With verbatim, the text is used as a raw pattern with no
        /// boundaries, so "c.t" matches "cat" inside "concatenate", with '.' acting as a wildcard.
        /// </summary>
        [Theory]
        [InlineData("cat", false, "a cat sat", true)]
        [InlineData("cat", false, "concatenate", false)]
        [InlineData("c.t", true, "concatenate", true)]
        public void ExRegWordMatchesWholeWordsUnlessVerbatim(string text, bool verbatim, string input, bool matches)
        {
            var word = new Word(text, verbatim);
            Assert.Equal(matches, Regex.IsMatch(input, word.ToString()));
            // This stays false in every row, whether verbatim is set or not.
            Assert.False(word.CanBeQuantifiedDirectly);
        }

        [Fact]
        public void SearchHandleRaisesResultsToCurrentSubscribers()
        {
            var handle = new SearchHandle(Guid.NewGuid(), "needle");
            var seen = new List<string>();
            // This handler casts sender to SearchHandle, so OnSearchResult must raise the event
            // with the handle itself as sender; the Keywords passed to the constructor then appear
            // in the output.
            EventHandler<SearchResultsEventArgs> first = (sender, e) => seen.Add("1:" + ((SearchHandle)sender).Keywords + ":" + e.Results[0]);
            EventHandler<SearchResultsEventArgs> second = (sender, e) => seen.Add("2:" + e.Results[0]);
            handle.SearchResult += first;
            handle.SearchResult += second;
            handle.OnSearchResult(new SearchResultsEventArgs(new[] { "a.txt" }));
            // After this removal, the second raise reaches only the remaining handler. The
            // expected list also shows that handlers run in subscription order.
            handle.SearchResult -= first;
            handle.OnSearchResult(new SearchResultsEventArgs(new[] { "b.txt" }));

            Assert.Equal(new[] { "1:needle:a.txt", "2:a.txt", "2:b.txt" }, seen);
        }

        [Fact]
        public void DebuggerExDescribesObjectsExceptionsAndNull()
        {
            // The extension method must handle a null receiver itself, because it is called on a
            // null reference cast to object.
            Assert.EndsWith("this is null", ((object)null).ToDebugString());
            Assert.Contains("boom" + Environment.NewLine, new InvalidOperationException("boom").ToDebugString());
            // The pattern expects a bracketed timestamp in ISO 8601 date form, then ": " and the
            // value, so an ordinary value is written after the time of the call.
            Assert.Matches(@"^\[\d{4}-\d\d-\d\dT.*\]: 42$", 42.ToDebugString());
            // There is no assert here: the call only has to complete without throwing when no
            // debugger is attached.
            42.PrintToDebugger("test", LogLevel.Info); // logs only when a debugger listens
        }

        /// <summary>
        /// Each method differs from the others in one respect: marked [Callable] or not, private or
        /// public, or reading instance state set by the constructor.
        /// </summary>
        private class Calculator
        {
            private readonly int _offset;
            public Calculator(int offset) { _offset = offset; }

            /// <summary>
            /// This method reads _offset, so the delegate the table binds must be tied to the
            /// Calculator instance given to it: with an offset of 10, add(3) gives 13.
            /// </summary>
            [Callable] private int Dyn_add_offset(int x) { return x + _offset; }
            [Callable] private int Dyn_negate(int x) { return -x; }
            private int Dyn_hidden(int x) { return x; }
            [Callable] public int Dyn_public(int x) { return x; }
        }

        [Fact]
        public void DynamicCallableMethodTableBindsCallableMethodsByMangledName()
        {
            // The mangler turns a method name into its lookup key by taking the text after the
            // first underscore and turning the remaining underscores into dashes, so
            // "Dyn_add_offset" becomes "add-offset".
            var table = new DynamicCallableMethodTable<Calculator, Func<int, int>>(new Calculator(10),
                method => method.Substring(method.IndexOf("_", StringComparison.Ordinal) + 1).Replace('_', '-'));

            Assert.True(table.TryGetMethod("add-offset", out Func<int, int> add));
            Assert.Equal(13, add(3));
            Assert.True(table.TryGetMethod("negate", out Func<int, int> negate));
            Assert.Equal(-3, negate(3));
            Assert.False(table.TryGetMethod("hidden", out _));   // not [Callable]
            Assert.False(table.TryGetMethod("public", out _));   // not in the default (non-public) binding flags
            // With a null mangler the method is found under its own name, and the public instance
            // flags make the [Callable] public method visible.
            Assert.True(new DynamicCallableMethodTable<Calculator, Func<int, int>>(new Calculator(0), null, BindingFlags.Public | BindingFlags.Instance)
                            .TryGetMethod("Dyn_public", out _));
        }
    }
}
