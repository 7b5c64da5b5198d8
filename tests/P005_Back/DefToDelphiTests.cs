/*
 * Runs Delphi .def units through the front end and then the back end, as Program.Run joins them,
 * and checks the Delphi units that come out. Units is built once, on first use. It writes the two
 * units into a Delphi subfolder of a fresh profile and lets Program.RunFrontEnd turn them into
 * YAML. It then processes each YAML file with Transform.ParseAndProcess and caches every generated
 * file by name. All tests read that one dictionary, so only the first one to touch it pays for the
 * generation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SYDENOR.Interop.RPC.InterfaceGenerator;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Settings;
using SYDENOR.Tests.P005_Front;
using Xunit;

namespace SYDENOR.Tests.P005_Back
{
    /// <summary>Delphi units from .def files through the front end and the back end, as Program.Run joins them.</summary>
    [Collection("ProgramState")]
    public class DefToDelphiTests
    {
        /// <summary>
        /// Covers an enum field, a plain record, a dynamic array and an inline record that holds a
        /// two-dimensional static array. That array needs two loop counters in each serializer.
        /// </summary>
        private const string TypeUnit = @"unit ShopTypes;
guid 7E3B9A10-4C2D-4F5E-8A6B-1C2D3E4F5A6B

interface

type
  TShipMode = (Ground, Air);
  TAddress = record
    Street: string;
    Zip: Integer;
  end;
  TOrder = record
    OrderNo: Integer;
    Mode: TShipMode;
    Lines: array of Integer;
    Delivery: record
      Days: Integer;
      Express: Boolean;
      Slots: array[1..2, 1..3] of Integer;
    end;
  end;

implementation

end.
";

        /// <summary>
        /// Place takes a const and a var parameter. Both must reach the receiver under their own
        /// names.
        /// </summary>
        private const string InterfaceUnit = @"unit ShopIface;

interface

type
  IShop = interface
    function Place(const O: TOrder; var Count: Integer):Double;
    procedure Notify(A: TAddress);
  end;

implementation

end.
";

        private static readonly Lazy<IDictionary<string, string>> Units = new Lazy<IDictionary<string, string>>(() =>
        {
            // Sets ProgramState to a new profile. Tests that run later may replace it again, but
            // the cached units are not rebuilt.
            var definitions = P005Support.UseNewProfile();
            var delphi = definitions.CreateSubdirectory("Delphi");
            File.WriteAllText(Path.Combine(delphi.FullName, "Shop.Types.def"), TypeUnit);
            File.WriteAllText(Path.Combine(delphi.FullName, "Shop.IShop.def"), InterfaceUnit);
            var generate = new DirectoryInfo(ProgramState.Settings.GetActive().GeneratePath);

            Program.RunFrontEnd(definitions);
            // Each YAML definition the front end wrote is processed on its own, with a licence
            // made in memory.
            foreach (var file in Parser.YamlFiles(definitions, new HashSet<string>()))
                Transform.ParseAndProcess(generate, P005Support.StandardLicense(), file);

            return generate.GetFiles("*", SearchOption.AllDirectories).ToDictionary(file => file.Name, file => File.ReadAllText(file.FullName));
        });

        [Fact]
        public void P4_AliasedRecordsAreSerializedByTheirOwnFields_AndEverySerializerCalledIsDeclared()
        {
            var types = Units.Value["Shop_Types.pas"];

            // With no .Create anywhere, records are filled field by field and are never built as
            // class instances.
            Assert.DoesNotContain(".Create", types);
            Assert.Contains("Result.Street := json.S['Street'];", types);
            Assert.Contains("Result.S['Street'] := value.Street;", types);
            Assert.Contains("Result.Mode := TShipMode(json.I['Mode']);", types);
            Assert.Contains("Result.O['Lines'] := SA([]); for i0 := 0 to Length(value.Lines) - 1 do", types);
            // Collects every call of the form NameToJSON( or NameFromJSON( in all generated units.
            // The next assertions need each one to be declared as a function in the type unit.
            var called = Units.Value.Values.SelectMany(unit => Regex.Matches(unit, @"(\w+(?:From|To)JSON)\(").Cast<Match>()).Select(match => match.Groups[1].Value).ToList();
            Assert.Contains("TOrderToJSON", called);
            Assert.All(called.Distinct(), name => Assert.Contains("function " + name + "(", types));
        }

        [Fact]
        public void InnerRecordIsPackedAndUnpackedInPlace()
        {
            var types = Units.Value["Shop_Types.pas"];

            // The inline record is packed into a nested object made with SO. Its own array is
            // packed from value.Delivery.Slots in place.
            Assert.Contains("begin Result.O['Delivery'] := SO; Result.O['Delivery'].I['Days'] := value.Delivery.Days; Result.O['Delivery'].B['Express'] := value.Delivery.Express; begin Result.O['Delivery'].O['Slots'] := SA([]); for i0 := 0 to Length(value.Delivery.Slots) - 1 do", types);
            // The static two-dimensional array is unpacked with nested loops and no SetLength.
            Assert.Contains("begin Result.Delivery.Days := json.O['Delivery'].I['Days']; Result.Delivery.Express := json.O['Delivery'].B['Express']; for i0 := 0 to json.O['Delivery'].O['Slots'].AsArray.Length - 1 do for i1 :=", types);
            Assert.Matches(@"function TOrderToJSON\( value : TOrder\) : ISuperObject;\s*var\s*i0 : Integer;\s*i1 : Integer;", types);
            Assert.Matches(@"function TOrderFromJSON\( json : ISuperObject\) : TOrder;\s*var\s*i0 : Integer;\s*i1 : Integer;", types);
        }

        [Fact]
        public void ConstAndVarParametersKeepTheirNames()
        {
            // The parameters O and Count come through lower-cased, whether they were declared
            // const or var.
            Assert.Contains("returnValue := FOnPlace(guids, o, count);", Units.Value["Shop_ShopReceiver.pas"]);
        }
    }
}
