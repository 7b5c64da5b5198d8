using System;
using System.IO;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using Xunit;

namespace SYDENOR.Tests.P005_Front
{
    [Collection("ProgramState")]
    public class ParserRuleTests
    {
        private const string Header = "%YAML 1.2\n---\nErr.IThing:\n guid: 0123456789abcdef0123456789abcdef\n import-from:\n  - System\n";

        [Theory]
        [InlineData(" in:\n  - A: int\n", typeof(SyntaxException), true)]                          // parameters outside of a method
        [InlineData(" define-method:\n  Run:\n   return: System.Int32\n", typeof(UnauthorizedAccessException), false)] // no valid licence
        public void Parser_RefusesDefinition(string body, Type expected, bool licensed)
        {
            var definitions = P005Support.UseNewProfile();
            var file = new FileInfo(Path.Combine(definitions.FullName, "Err.IThing.g.yml"));
            File.WriteAllText(file.FullName, Header + body);
            var license = licensed ? P005Support.StandardLicense() : new InvalidLicense(null);

            var refused = Record.Exception(() => Parser.ParseFile(file, license));

            Assert.IsType(expected, refused);
        }
    }
}
