/*
 * Checks rules of the YAML definition parser: which definitions it refuses and with what
 * exception, how it resolves a return type written in different forms, and that it reads files
 * which import each other, even while another handle holds the file open. Each case writes a small
 * definition file into a fresh profile folder and calls Parser.ParseFile with a licence.
 */
using System;
using System.IO;
using System.Linq;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using Xunit;

namespace SYDENOR.Tests.P005_Front
{
    [Collection("ProgramState")]
    public class ParserRuleTests
    {
        /// <summary>
        /// The header ends inside the one-space level of Err.IThing, so each body continues at that
        /// level.
        /// </summary>
        private const string Header = "%YAML 1.2\n---\nErr.IThing:\n guid: 0123456789abcdef0123456789abcdef\n import-from:\n  - System\n";

        [Theory]
        [InlineData(" in:\n  - A: int\n", typeof(SyntaxException), true)]                          // parameters outside of a method
        [InlineData(" define-method:\n  Run:\n   return: System.Int32\n", typeof(UnauthorizedAccessException), false)] // no valid licence
        public void Parser_RefusesDefinition(string body, Type expected, bool licensed)
        {
            var definitions = P005Support.UseNewProfile();
            var file = new FileInfo(Path.Combine(definitions.FullName, "Err.IThing.g.yml"));
            File.WriteAllText(file.FullName, Header + body);
            // InvalidLicense(null) stands for having no licence. The definition is then refused
            // with UnauthorizedAccessException even though it is well formed.
            var license = licensed ? P005Support.StandardLicense() : new InvalidLicense(null);

            // Record.Exception returns null when nothing is thrown, and the type check then fails.
            var refused = Record.Exception(() => Parser.ParseFile(file, license));

            Assert.IsType(expected, refused);
        }

        [Theory]
        [InlineData(" import-from:\n  - System\n", "System.Collections.Generic.List of System.Int32", typeof(System.Collections.Generic.List<int>))] // collection of base type
        [InlineData("", "int", typeof(int))]                                                          // no generic import
        [InlineData(" import-from:\n  - System\n define-typealias:\n  - Count: System.Int32\n", "Count?", typeof(int), "Count")] // nullable alias
        public void Parser_ResolvesReturnType(string head, string type, Type expected, string alias = null)
        {
            var file = new FileInfo(Path.Combine(P005Support.UseNewProfile().FullName, "Ok.IThing.g.yml"));
            // head goes between the guid line and define-method, so it can add imports or aliases.
            File.WriteAllText(file.FullName, "%YAML 1.2\n---\nOk.IThing:\n guid: 0123456789abcdef0123456789abcdef\n" + head + " define-method:\n  Run:\n   return: " + type + "\n");

            var parser = Parser.ParseFile(file, P005Support.StandardLicense());

            var returned = parser.IfaceMethodTable.Single().Value.Single().ReturnType;
            Assert.Equal(expected, returned.DotNet);
            // Count? resolves to plain int and keeps the alias name Count.
            Assert.Equal(alias, returned.Mirrored.FromAlias?.Item1);
        }

        [Fact]
        public void Parser_ReadsFilesThatImportEachOther_AndFilesOpenElsewhere()
        {
            var definitions = P005Support.UseNewProfile();
            // A.IOne imports B.ITwo and B.ITwo imports A.IOne. Each defines a record named from
            // its first letter (RecA, RecB), and its method takes the other file's record.
            foreach (var pair in new[] { new[] { "A.IOne", "B.ITwo" }, new[] { "B.ITwo", "A.IOne" } })
                File.WriteAllText(Path.Combine(definitions.FullName, pair[0] + ".g.yml"), "%YAML 1.2\n---\n" + pair[0] + ":\n guid: 0123456789abcdef0123456789abcdef\n import-from:\n  - " + pair[1]
                    + "\n define-record:\n  Rec" + pair[0][0] + ":\n   - X: System.Int32\n define-method:\n  Run:\n   in:\n    - R: Rec" + pair[1][0] + "\n");
            var file = new FileInfo(Path.Combine(definitions.FullName, "A.IOne.g.yml"));

            // Holds the file open for reading with FileShare.Read while the parser reads it.
            using (new FileStream(file.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                var parser = Parser.ParseFile(file, P005Support.StandardLicense());

                // The parameter resolves to RecB from the imported file, so the cycle of imports
                // does not stop parsing.
                Assert.Equal("RecB", parser.IfaceMethodTable.Single().Value.Single().Parameters.Single().UserDefined.Name);
            }
        }
    }
}
