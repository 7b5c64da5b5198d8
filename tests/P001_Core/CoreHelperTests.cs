/*
 * xUnit tests fixing the expected results of the shared extension helpers for languages,
 * collections, files and strings. Each test calls a helper directly with literal input and
 * compares exact values. Tests that touch the disk create a fresh temporary file or folder and
 * delete it in finally, so a failed assertion still cleans up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.IOHelper;
using SYDENOR.Code.Extension.StringHelper;
using Xunit;

namespace SYDENOR.Tests.P001_Core
{
    public class LanguageTests
    {
        [Theory]
        [InlineData(Language.CS, Language.CSharp, "CSharp", ".cs")]
        [InlineData(Language.Pascal, Language.Delphi, "Delphi", ".pas")]
        public void AliasesAreOneValueWithOneStableName(Language alias, Language language, string name, string extension)
        {
            // An alias is the same enum value as its target, so the stable name and extension come
            // from that shared value.
            Assert.Equal(language, alias);
            Assert.Equal(name, alias.ToStableName());
            Assert.Equal(extension, alias.GetDefaultExtension());
        }

        [Fact]
        public void DelphiNeedsCustomRecordButNotClassSerialization()
        {
            // Flags are checked with HasFlag, so other bits may be set without failing the test.
            var level = Language.Pascal.GetJSONRttiSupportLevel();
            Assert.True(Language.Pascal.IsPascalCompatible());
            Assert.True(level.HasFlag(JSONRttiSupportLevel.Class));
            Assert.False(level.HasFlag(JSONRttiSupportLevel.Partial));
            Assert.True(Language.CS.GetJSONRttiSupportLevel().HasFlag(JSONRttiSupportLevel.Record));
        }

        [Fact]
        public void DistinctEnumMembersCollapseAliases()
        {
            // Each underlying value is expected once, in this order, with aliases folded into
            // their targets.
            Assert.Equal(new[] { Language.CSharp, Language.Java, Language.JavaScript, Language.Mercury, Language.Delphi },
                         EnumEx.GetDistinctEnumMembers<Language>().ToArray());
            // A long just above int.MaxValue is expected to convert to null rather than throw.
            Assert.Null(((long)int.MaxValue + 1).ToEnum<Language>());
        }

        [Fact]
        public void VariantDirectoryCreatesTheFolderOfTheStableName()
        {
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p001-" + Guid.NewGuid().ToString("N")));
            try
            {
                // Implicit conversion from DirectoryInfo; indexing is expected to create the
                // subfolder, which Exists then checks.
                VariantDirectory<Language> variants = root;
                var pascal = variants[Language.Pascal];
                Assert.True(pascal.Exists);
                Assert.Equal(Path.Combine(root.FullName, "Delphi"), pascal.FullName);
                // The alias and its target share one folder: creating it again returns the same
                // path, and Assert.Single shows that no second folder appeared.
                Assert.Equal(pascal.FullName, root.CreateVariantDirectory(Language.Delphi).FullName);
                Assert.Single(root.GetDirectories());
            }
            finally
            {
                root.Delete(true);
            }
        }
    }

    public class CollectionHelperTests
    {
        [Fact]
        public void ReadOnlyArrayIsACopyThatRefusesChanges()
        {
            var source = new[] { 1, 3, 5, 7 };
            // The true argument is expected to copy the array: writing to source afterwards must
            // leave array[0] at 1.
            var array = source.AsReadOnlyArray(true);
            source[0] = 2;
            Assert.Equal(1, array[0]);
            Assert.Equal(4, array.Count);
            var sorted = (ReadOnlyArray<int>)array;
            Assert.Equal(new[] { true, false }, new[] { sorted.Contains(7), sorted.Contains(2) });
            // Through IList the wrapper must refuse Add with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => ((IList<int>)array).Add(9));
        }

        [Theory]
        [InlineData(0, 1, 0, new[] { null, "a", "b", "c" })]
        [InlineData(0, 0, -1, new[] { "a", "b" })]
        [InlineData(1, 0, 0, new[] { "b", "c" })]
        public void ToArraySlicesAndLeavesSlotsInFront(int start, int detach, int endOffset, string[] expected)
        {
            // Rows: start 1 skips a, giving b, c; endOffset -1 drops c, giving a, b; detach 1 puts
            // one empty slot in front, giving null, a, b, c.
            Assert.Equal(expected, new List<string> { "a", "b", "c" }.ToArray(start, detach, endOffset));
        }

        [Fact]
        public void FileLineIteratorReadsEachLine()
        {
            string file = Path.GetTempFileName();
            try
            {
                // Mixed CRLF and LF endings and an empty line; each line must come back on its
                // own, without its line break.
                File.WriteAllText(file, "unit A;\r\n\r\ntype\n", Encoding.UTF8);
                Assert.Equal(new[] { "unit A;", "", "type" }, new FileLineIterator(file, Encoding.UTF8));
                // The lambda only constructs, so the ArgumentException for a blank path must come
                // from the constructor.
                Assert.Throws<ArgumentException>(() => new FileLineIterator(" ", Encoding.UTF8));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("Ns.IName.def", "Ns.IName")]
        [InlineData("Ns.IName.g.yml", "Ns.IName")]
        [InlineData("Types.yaml", "Types")]
        public void DefinitionAndGeneratedFileShareTheIdentifier(string name, string identifier)
        {
            // Ns.IName.g.yml must lose both .g and .yml, while Ns.IName.def loses only .def,
            // keeping the dotted name.
            Assert.Equal(identifier, new FileInfo(name).GetIdentifier());
        }
    }

    public class StringHelperTests
    {
        [Theory]
        [InlineData("RecordMirror", "Mirror", "Record")]
        [InlineData("Types.g", ".g", "Types")]
        [InlineData("Types", ".g", "Types")]
        public void TrimEndRemovesTheSuffixOnce(string text, string suffix, string expected)
        {
            Assert.Equal(expected, text.TrimEnd(suffix));
        }

        [Theory]
        [InlineData("Acme.TPoint[3]", "Acme.TPoint")]
        [InlineData("Acme.TPoint", "Acme.TPoint")]
        public void CutRightOfKeepsTheTextBeforeTheDelimiter(string text, string expected)
        {
            Assert.Equal(expected, text.CutRightOf('['));
        }

        [Theory]
        [InlineData("$FF", "$", true, 255L)]
        [InlineData("$1a", "$", true, 26L)]
        [InlineData("Integer", "$", false, 0L)]
        [InlineData("$XY", "$", false, 0L)]
        public void TryParseBasedOnPrefixReadsPrefixedNumbers(string text, string prefix, bool parsed, long expected)
        {
            long value;
            // $FF gives 255 and $1a gives 26, so the digits are hex in either letter case; $XY and
            // unprefixed text fail, and value is checked only on success.
            Assert.Equal(parsed, text.TryParseBasedOnPrefix(out value, prefix));
            if (parsed)
                Assert.Equal(expected, value);
        }

        [Theory]
        [InlineData("x", "\"", null, false, "\"x\"")]
        [InlineData("a, b", "(", ")", true, "(a, b)")]
        [InlineData("", "(", ")", true, "")]
        [InlineData("", "[", "]", false, "[]")]
        public void QuoteEnclosesTheText(string text, string prefix, string suffix, bool onlyIfNotEmpty, string expected)
        {
            // A null suffix closes with the prefix; onlyIfNotEmpty true keeps empty text empty,
            // while false still gives [].
            Assert.Equal(expected, text.Quote(prefix, suffix, onlyIfNotEmpty));
        }

        [Fact]
        public void RecursiveReplaceRepeatsUntilStable()
        {
            // The pairs remove whitespace, then brace comments, then a trailing // comment,
            // leaving Count:Integer;.
            var compressed = RegexHelper.RecursiveReplace(new StringBuilder("  Count : Integer ; { note } // trailing"),
                new[] { new[] { @"\s", "" }, new[] { @"\{[^\}]+\}", "" }, new[] { @"([^//]*)(//.*)?", "$1" } });
            Assert.Equal("Count:Integer;", compressed.ToString());

            var name = "aa".RecursiveReplace(RegexHelper.CreateRegexEvaluator("aa", _ => "a"));
            Assert.Equal("a", name);
        }
    }
}
