/*
 * Fills record, class and enum mirrors with members and checks the indented, YAML-like declaration
 * each one writes. Two lookups are also checked: the switch types of a record with no alias, and
 * the mirror interface for each JSON RTTI support level. Declare adds the members in order and
 * writes with "\n" line endings, so the expected strings do not depend on the platform.
 */
using System.IO;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Records;
using Xunit;

namespace SYDENOR.Tests.P002_004
{
    public class MirrorDeclarationTests
    {
        private static string Declare<TMember>(IMirror<TMember> mirror, params TMember[] members)
        {
            foreach (var member in members)
            {
                mirror.Members.Add(member);
            }
            // Setting NewLine here keeps the written text free of '\r' on any platform.
            var writer = new StringWriter { NewLine = "\n" };
            mirror.WriteDeclaration(writer);
            return writer.ToString();
        }

        [Fact]
        public void MirrorsWriteTheirYamlDeclarations()
        {
            // The declared name drops the leading T of the mirrored name, so "TPoint" is declared
            // as "Point". Members are listed as "- name: type", and a blank line ends each
            // declaration.
            Assert.Equal(" define-record:\n  Point:\n   - X: Integer\n   - Y: Integer\n\n",
                Declare(new RecordMirror("TPoint"), new NameTypePair("X", "Integer"), new NameTypePair("Y", "Integer")));
            Assert.Equal(" define-class:\n  Shape:\n   - Name: WideString\n\n",
                Declare(new ClassMirror("TShape"), new NameTypePair("Name", "WideString")));
            // An enum value given null is written as its bare name, while one given a number is
            // followed by ": 5".
            Assert.Equal(" define-enum:\n  Color:\n   - Red\n   - Green: 5\n\n",
                Declare(new EnumMirror("TColor"), new EnumValueSource("Red", null), new EnumValueSource("Green", 5)));
        }

        [Fact]
        public void RecordWithoutAliasHasNoSwitchTypes()
        {
            // A record mirror built from its name alone yields no switch types for Pascal.
            Assert.Empty(new RecordMirror("TPoint").ExtractSwichTypes(SYDENOR.Code.Extension.ComputerLanguages.Language.Pascal));
        }

        [Fact]
        public void ClassAndRecordMirrorInterfacesAreFoundBySupportLevel()
        {
            Assert.Equal(typeof(IClassMirror), SYDENOR.Code.Extension.ComputerLanguages.JSONRttiSupportLevel.Class.GetMirrorInterface());
            Assert.Equal(typeof(IRecordMirror), SYDENOR.Code.Extension.ComputerLanguages.JSONRttiSupportLevel.Record.GetMirrorInterface());
        }
    }
}
