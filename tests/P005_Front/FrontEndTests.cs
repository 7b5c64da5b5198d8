/*
 * Checks the front end that turns Delphi .def units into YAML definition files, and the parser
 * that reads those files back. The first test converts a type unit and an interface unit and looks
 * for key lines in the YAML. It then parses both files; TPoint and TColor in the interface resolve
 * from the type file. The theory wraps one declaration in a minimal unit and checks one line of
 * the YAML it becomes. Each test gets its own profile folder from P005Support.UseNewProfile.
 */
using System;
using System.IO;
using System.Linq;
using SYDENOR.Interop.RPC.InterfaceGenerator;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using Xunit;

namespace SYDENOR.Tests.P005_Front
{
    [Collection("ProgramState")]
    public class FrontEndTests
    {
        /// <summary>
        /// The same GUID as the guid line of TypeUnit, written in lower case. Guid parsing ignores
        /// case, so the two compare equal.
        /// </summary>
        private static readonly Guid TypeUnitGuid = new Guid("5c1a7d2e-0b4f-4e39-9a61-2f7d8c3b4a10");

        /// <summary>
        /// Covers an enum, nested and variant records, an alias and the hex constant $10, which
        /// must come out as 16.
        /// </summary>
        private const string TypeUnit = @"unit P2Types;
guid 5C1A7D2E-0B4F-4E39-9A61-2F7D8C3B4A10

interface

type
  TColor = (Red, Green, Blue);
  TPoint = record
    X: Integer;
    Y: Integer;
  end;
  TShape = record
    Origin: TPoint;
    Size: record
      W: Integer;
      H: Integer;
    end;
    case Integer of
      0: (Radius: Double);
      1: (Side: Double);
  end;
  TCount = Integer;
  MaxItems = $10;

implementation

end.
";

        /// <summary>
        /// This unit has no guid line, yet its YAML must still get a sender-guid entry.
        /// </summary>
        private const string InterfaceUnit = @"unit P2Calc;

interface

type
  ICalc = interface
    function Add(A: Integer; B: Integer):Integer;
    procedure Move(P: TPoint; C: TColor);
  end;

implementation

end.
";

        [Fact]
        public void P2_FrontEnd_ConvertsDelphiUnits_AndParserResolvesTypesAcrossFiles()
        {
            var definitions = P005Support.UseNewProfile();
            var delphi = definitions.CreateSubdirectory("Delphi");
            File.WriteAllText(Path.Combine(delphi.FullName, "P2.Types.def"), TypeUnit);
            File.WriteAllText(Path.Combine(delphi.FullName, "P2.ICalc.def"), InterfaceUnit);

            Program.RunFrontEnd(definitions);

            var typesFile = new FileInfo(Path.Combine(definitions.FullName, "P2.Types.g.yml"));
            var ifaceFile = new FileInfo(Path.Combine(definitions.FullName, "P2.ICalc.g.yml"));
            var types = File.ReadAllText(typesFile.FullName);
            var iface = File.ReadAllText(ifaceFile.FullName);
            // The inline Size record becomes its own record, ShapeSize, named from its owner and
            // its field. The YAML also carries the profile's company name.
            foreach (var expected in new[] { "P2.Types:", "define-enum:", "define-record:", "ShapeSize:", "define-typealias:", "define-constant:", "MaxItems: 16", "ACME Test" })
                Assert.Contains(expected, types);
            foreach (var expected in new[] { "P2.ICalc:", "sender-guid:", "  - P2.Types", "define-method:", "  Add:", "   return: System.Int32", "   in:", "  Move:" })
                Assert.Contains(expected, iface);

            var typeParser = Parser.ParseFile(typesFile, P005Support.StandardLicense());
            Assert.True(typeParser.IsParsedSucessfully);
            Assert.Equal(TypeUnitGuid, typeParser.IfaceGuid);
            // The inline ShapeSize is listed before Shape, the record that holds it.
            Assert.Equal(new[] { "Point", "ShapeSize", "Shape" }, typeParser.Records.Select(record => record.Name));
            // Single requires exactly one enum in the file.
            Assert.Equal(new[] { "Red", "Green", "Blue" }, typeParser.Enums.Single().Members.Select(member => member.Item1));
            Assert.Equal(16L, typeParser.ResolveConstant("MaxItems"));
            Assert.Contains(typeParser.Aliases, alias => alias.Item1 == "Count");

            var ifaceParser = Parser.ParseFile(ifaceFile, P005Support.StandardLicense());
            var methods = ifaceParser.IfaceMethodTable.ToDictionary(pair => pair.Key, pair => pair.Value.Single());
            Assert.Equal(typeof(int), methods["Add"].ReturnType.DotNet);
            // Parameter names are lower-cased: A and B become a and b.
            Assert.Equal(new[] { "a", "b" }, methods["Add"].Parameters.Select(parameter => parameter.Name));
            var move = methods["Move"].Parameters;
            // User-defined types lose their T prefix: TPoint becomes Point and TColor becomes
            // Color.
            Assert.Equal(new[] { "Point", "Color" }, move.Select(parameter => parameter.UserDefined.Name));
        }

        /// <summary>
        /// The file name given to each case decides the name of the YAML file that is read back.
        /// </summary>
        [Theory]
        [InlineData("P2.Types.def", "type\n  {}\n  TPoint = record\n    X: Integer;\n  end;\n", "- X: System.Int32")]         // empty comment closes on its line
        [InlineData("P2.Types.def", "type\n  TShape = record\n    case Kind: Integer of\n      0: (Radius: Double);\n  end;\n", "case type: Integer,Kind")] // named case selector
        [InlineData("P2.ICalc.def", "type\n  ICalc = interface\n    function Add(A: Integer; B: Integer): Integer;\n  end;\n", "   return: System.Int32")]             // blank after the colon
        public void P2_FrontEnd_ConvertsDeclaration(string file, string body, string expected)
        {
            var definitions = P005Support.UseNewProfile();
            var delphi = definitions.CreateSubdirectory("Delphi");
            // The body goes between interface and implementation of a unit named P2.
            File.WriteAllText(Path.Combine(delphi.FullName, file), "unit P2;\n\ninterface\n\n" + body + "\nimplementation\n\nend.\n");

            Program.RunFrontEnd(definitions);

            // The output name is the .def name without its extension plus .g.yml, e.g.
            // P2.Types.def becomes P2.Types.g.yml.
            var yaml = File.ReadAllText(Path.Combine(definitions.FullName, Path.GetFileNameWithoutExtension(file) + ".g.yml"));
            Assert.Contains(expected, yaml);
        }
    }
}
