/*
 * Checks how GenMemberMode and GenPassMode flags become C# keywords and Delphi directives, and
 * when static readonly members become constants. It also checks the order in which Delphi class
 * sections and namespace sections are written. Each test calls the conversion helpers directly and
 * compares the text they return.
 */
using System.Linq;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.CSharp;
using SYDENOR.Code.Generator.Delphi;
using Xunit;
using CS = SYDENOR.Code.Generator.CSharp;
using D = SYDENOR.Code.Generator.Delphi;

namespace SYDENOR.Tests.P002_004
{
    public class GeneratorRuleTests
    {
        /// <summary>
        /// Flags are written in a fixed order, not the order given: Delegate | Public becomes
        /// "public delegate", and Default gives an empty string.
        /// </summary>
        [Theory]
        [InlineData(GenMemberMode.Public | GenMemberMode.Static, "public static")]
        [InlineData(GenMemberMode.Private | GenMemberMode.Readonly, "private readonly")]
        [InlineData(GenMemberMode.Delegate | GenMemberMode.Public, "public delegate")]
        [InlineData(GenMemberMode.Default, "")]
        public void CSharpMemberModesAreWrittenAsKeywords(GenMemberMode mode, string text)
        {
            Assert.Equal(text, mode.ToCSDecl());
        }

        [Fact]
        public void StaticReadonlyPrimitivesAreConstants()
        {
            // With a type given, static readonly becomes const for Int32 and String, and a Public
            // flag stays in front. For Guid it stays "static readonly", since a C# const cannot
            // hold a Guid.
            Assert.Equal("const", (GenMemberMode.Static | GenMemberMode.Readonly).ToCSDecl(CS.GenTypeMirror.Int32));
            Assert.Equal("public const", (GenMemberMode.Public | GenMemberMode.Static | GenMemberMode.Readonly).ToCSDecl(CS.GenTypeMirror.String));
            Assert.Equal("static readonly", (GenMemberMode.Static | GenMemberMode.Readonly).ToCSDecl(CS.GenTypeMirror.Guid));
            Assert.Equal("const", (GenMemberMode.Static | GenMemberMode.Readonly).ToDelphiDecl(D.GenTypeMirror.Int32));
        }

        /// <summary>
        /// In Delphi the Static flag becomes the class directive, while Virtual and Override keep
        /// their own words.
        /// </summary>
        [Theory]
        [InlineData(GenMemberMode.Static, "class")]
        [InlineData(GenMemberMode.Virtual, "virtual")]
        [InlineData(GenMemberMode.Public | GenMemberMode.Override, "public override")]
        public void DelphiMemberModesAreWrittenAsDirectives(GenMemberMode mode, string text)
        {
            Assert.Equal(text, mode.ToDelphiDecl());
        }

        /// <summary>
        /// Ref becomes "ref" in C# and "var" in Delphi; Default writes nothing in either language.
        /// </summary>
        [Theory]
        [InlineData(GenPassMode.Default, "", "")]
        [InlineData(GenPassMode.Ref, "ref", "var")]
        public void PassModesAreWrittenPerLanguage(GenPassMode mode, string csharp, string delphi)
        {
            Assert.Equal(csharp, CS.GenMemberModeHelpers.ToCSDecl(mode));
            Assert.Equal(delphi, D.GenMemberModeHelpers.ToDelphiDecl(mode));
        }

        [Fact]
        public void DelphiSectionsAreWrittenInKindOrderUnderTheirKeyword()
        {
            // The sections are added out of order but are written as private, protected, then
            // public. The ClassConstant entry appears under public. The InitializationPost entry
            // goes under initialization after the type declarations, and each entry gains a ';'.
            var ns = new D.GenNamespace("Consts");
            var consts = new D.GenClass("TConsts", GenMemberMode.Public);
            ns.Add(consts);
            consts[GenSectionKind.ClassConstant].Add(new GenAnonBody("class var GUID_A : TGUID"));
            consts[GenSectionKind.protectedSection].Add(new GenAnonBody("FB : Integer"));
            consts[GenSectionKind.Private].Add(new GenAnonBody("FA : Integer"));
            ns[GenSectionKind.InitializationPost].Add(new GenAnonBody("TConsts.GUID_A := StringToGUID('{00000000-0000-0000-0000-000000000000}')"));

            var lines = ns.Lines(0).Select(l => l.ToString().Trim()).Where(l => l.Length > 0).ToArray();

            Assert.Equal(new[]
            {
                "interface", "type", "TConsts = class", "private", "FA : Integer;", "protected", "FB : Integer;",
                "public", "class var GUID_A : TGUID;", "end;",
                "initialization", "TConsts.GUID_A := StringToGUID('{00000000-0000-0000-0000-000000000000}');"
            }, lines);
        }
    }
}
