/*
 * Runs the Delphi back end end to end on YAML definitions and checks the generated units. BackEnd
 * writes the given definition files into a fresh temp folder and sets the shared static
 * ProgramState to one active profile pointing there. It then runs Transform.ParseAndProcess on one
 * file and returns every generated file, keyed by name. Its constants hold the GUIDs and the Demo
 * type and interface definitions that other tests reuse or rewrite. BackEndTests checks the
 * interface, sender, receiver and package units made from Demo.ICalc, and the type unit made from
 * Demo.Types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Logging;
using SYDENOR.Interop.RPC.Shared.Settings;
using Xunit;

namespace SYDENOR.Tests.P005_Back
{
    /// <summary>Writes definition files to a fresh temp folder and runs the back end on them.</summary>
    internal static class BackEnd
    {
        /// <summary>
        /// Definitions write GUIDs as 32 hex digits without dashes. Upper and Const turn them into
        /// the forms the generated Delphi code uses.
        /// </summary>
        public const string TypeGuid = "0a1b2c3d4e5f40718293a4b5c6d7e8f9";
        public const string IfaceGuid = "1f2e3d4c5b6a47988776655443322110";
        public const string SenderGuid = "2a2b2c2d2e2f40414243444546474849";
        public const string IntAddGuid = "3c0ffee0000040008000000000000001";
        public const string PointAddGuid = "3c0ffee0000040008000000000000002";

        /// <summary>
        /// One enum, a record with a Double and an Int32 array field, and one alias. In YAML the
        /// single-space indents decide nesting, so they must stay as they are.
        /// </summary>
        public const string TypeFile = @"%YAML 1.2
---
Demo.Types:
 guid: " + TypeGuid + @"
 import-from:
  - System
 define-enum:
  Color:
   - Red
   - Green
 define-record:
  Point:
   - X: System.Double
   - Tags: System.Int32[]
 define-typealias:
  - Count: System.Int32
";

        /// <summary>
        /// Two methods share the name Add but have different GUIDs and parameter types, which makes
        /// the back end derive overload names. Demo.Types is imported so that Point resolves.
        /// </summary>
        public const string IfaceFile = @"%YAML 1.2
---
Demo.ICalc:
 guid: " + IfaceGuid + @"
 sender-guid: " + SenderGuid + @"
 import-from:
  - System
  - Demo.Types
 define-method:
  Add:
   guid: " + IntAddGuid + @"
   return: System.Int32
   in:
    - a: System.Int32
    - b: System.Int32
  Add:
   guid: " + PointAddGuid + @"
   return: System.Double
   in:
    - a: System.Double
    - p: Point
";

        /// <summary>
        /// An in-memory settings object holding the one given profile. Reading, writing and closing
        /// do nothing, so no settings reach the disk.
        /// </summary>
        private sealed class Settings : IProgramSettings
        {
            private readonly Dictionary<Guid, Profile> _profiles = new Dictionary<Guid, Profile>();

            public Settings(Profile active) { _profiles.Add(active.Id, active); }

            public IDictionary<Guid, Profile> Profiles { get { return _profiles; } }
            public bool LoadAtDesignTime { get; set; }
            public void ReadSettings() { }
            public void WriteSettings() { }
            public void Close() { }
        }

        /// <summary>Writes the files, runs the back end on <paramref name="process"/> and returns the generated files by name.</summary>
        public static IDictionary<string, string> Run(string process, params Tuple<string, string>[] files)
        {
            // A new GUID in the folder name gives every run its own folders, so runs never see
            // each other's files.
            var root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "p005b-" + Guid.NewGuid().ToString("N")));
            var definitions = root.CreateSubdirectory("Definitions");
            var generate = root.CreateSubdirectory("Generated");
            ProgramState.Logger = new ConsoleLogging { LoggingEnabled = false };
            // Replaces the shared static settings with one active profile whose definition and
            // generate paths are the temp folders.
            ProgramState.Settings = new Settings(new Profile
            {
                Id = Guid.NewGuid(), Name = "Test", DefinitionPath = definitions.FullName,
                GeneratePath = generate.FullName, CompanyName = "ACME Test", IsActive = true
            });
            foreach (var file in files)
                File.WriteAllText(Path.Combine(definitions.FullName, file.Item1), file.Item2);
            // A licence object made in memory that names StandardLicense as its type, with no
            // licence file behind it.
            var license = new StandardLicense(new LicenseInfoClass(new LicenseInfoRecord { LicenseType = typeof(StandardLicense).AssemblyQualifiedName }));

            // Only the named file is processed. The files it imports are found in the same
            // definitions folder.
            Transform.ParseAndProcess(generate, license, new FileInfo(Path.Combine(definitions.FullName, process)));

            // Keys are bare file names. Two generated files with the same name in different
            // subfolders would make ToDictionary throw ArgumentException.
            return generate.GetFiles("*", SearchOption.AllDirectories).ToDictionary(file => file.Name, file => File.ReadAllText(file.FullName));
        }

        public static string Upper(string guid)
        {
            // Reformats with dashes and upper case. For example, TypeGuid becomes
            // 0A1B2C3D-4E5F-4071-8293-A4B5C6D7E8F9.
            return new Guid(guid).ToString("D").ToUpperInvariant();
        }

        public static string Const(string guid)
        {
            // Builds the name of the generated constant, with dashes turned into underscores, e.g.
            // GUID_0A1B2C3D_4E5F_.... The unit prefix fits only the Demo.ICalc definition.
            return "Demo_ICalc_Constants.GUID_" + Upper(guid).Replace('-', '_');
        }
    }

    [Collection("ProgramState")]
    public class BackEndTests
    {
        [Fact]
        public void P3_BackEnd_WritesInterfaceSenderReceiverAndPackage()
        {
            var units = BackEnd.Run("Demo.ICalc.g.yml", Tuple.Create("Demo.Types.g.yml", BackEnd.TypeFile), Tuple.Create("Demo.ICalc.g.yml", BackEnd.IfaceFile));

            var iface = units["Demo_Calc.pas"];
            // The interface GUID appears upper-case inside braces and quotes.
            Assert.Contains("ICalc  = interface(IInterface)['{" + BackEnd.Upper(BackEnd.IfaceGuid) + "}']", iface);
            Assert.Contains("AddWithLongintLongintHandler = function( guids : ArrayofTGUID; a : LongInt; b : LongInt) : LongInt of object", iface);
            Assert.Contains("AddWithDoubleDemo_types_tpointReturnHandler = procedure( guids : ArrayofTGUID; returnArg : Double) of object", iface);
            Assert.Contains("property OnAddWithLongintLongint : AddWithLongintLongintHandler read GetOnAddWithLongintLongint write SetOnAddWithLongintLongint", iface);
            // Each of the four GUIDs gets a constant, set from its lower-case braced "B" form.
            foreach (var guid in new[] { BackEnd.IfaceGuid, BackEnd.SenderGuid, BackEnd.IntAddGuid, BackEnd.PointAddGuid })
                Assert.Contains(BackEnd.Const(guid) + " := TGuidEx.FromString('" + new Guid(guid).ToString("B") + "')", iface);
            Assert.Contains("RegisterComponents('Demo', [TCalcSender])", iface);

            var sender = units["Demo_CalcSender.pas"];
            Assert.Contains("procedure TCalcSender.FireAddWithDoubleDemo_types_tpoint( a : Double; p : Demo_Types_TPoint)", sender);
            // Parameters are stored by position: the Double a goes to index 0 through D, and the
            // record p is packed by its ToJSON function into index 1.
            Assert.Contains("parameters.AsArray.D[0] := a", sender);
            Assert.Contains("parameters.AsArray.O[1] := Demo_Types_TPointToJSON(p)", sender);
            // The caller slot gets the sender-guid, the callee slot gets the interface guid, and
            // the method slot gets the GUID of the chosen overload.
            Assert.Contains("__guids[LongInt(giCallerTypeID)] := " + BackEnd.Const(BackEnd.SenderGuid), sender);
            Assert.Contains("__guids[LongInt(giCalleeTypeID)] := " + BackEnd.Const(BackEnd.IfaceGuid), sender);
            Assert.Contains("__guids[LongInt(giMethodID)] := " + BackEnd.Const(BackEnd.PointAddGuid), sender);
            Assert.Contains("SendRPC(rmCall, 'AddWithDoubleDemo_types_tpoint', __guids, parameters)", sender);
            Assert.Contains("property OnAddWithLongintLongintReturn : AddWithLongintLongintReturnHandler read FOnAddWithLongintLongintReturn", sender);

            var receiver = units["Demo_CalcReceiver.pas"];
            // The receiver's unpack method is named from the method GUID, and that same name is
            // registered with AddListener.
            var unpackInts = new Guid(BackEnd.IntAddGuid).GetUnpackerName();
            Assert.Contains("procedure TCalcReceiver." + unpackInts + "( guids : ArrayofTGUID; parameters : TSuperArray)", receiver);
            Assert.Contains("b := parameters.I[1]", receiver);
            Assert.Contains("p := Demo_Types_TPointFromJSON(parameters.O[1])", receiver);
            Assert.Contains("returnValue := FOnAddWithLongintLongint(guids, a, b)", receiver);
            Assert.Contains("AddListener(" + BackEnd.Const(BackEnd.IntAddGuid) + ", " + unpackInts + ")", receiver);
            foreach (var unit in new[] { sender, receiver })
                Assert.Contains("Demo_Calc", unit.Substring(unit.IndexOf("uses", StringComparison.Ordinal)));

            var package = units["Demo_CalcPackage.dpk"];
            // The package lists the imported type unit beside the three interface units and
            // requires rtl.
            foreach (var contained in new[] { "Demo_Calc in 'Demo_Calc.pas'", "Demo_CalcSender in 'Demo_CalcSender.pas'", "Demo_CalcReceiver in 'Demo_CalcReceiver.pas'", "Demo_Types in 'Demo_Types.pas'", "rtl;" })
                Assert.Contains(contained, package);
        }

        [Fact]
        public void P4_BackEnd_WritesTypeUnitWithProxyClassesAndSerializers()
        {
            // The type file is processed alone, because it imports only System.
            var units = BackEnd.Run("Demo.Types.g.yml", Tuple.Create("Demo.Types.g.yml", BackEnd.TypeFile));

            var types = units["Demo_Types.pas"];
            Assert.Contains("unit Demo_Types", types);
            Assert.Contains("Demo_Types_TColor = (", types);
            // Green is the second member, so its value is 1, counting from Red = 0.
            Assert.Contains("Demo_Types_TColor_Green = 1", types);
            Assert.Contains("Demo_Types_TCount = LongInt", types);
            // A record becomes a TPersistent class whose properties read and write backing fields
            // such as FX.
            Assert.Contains("Demo_Types_TPoint = class(TPersistent)", types);
            Assert.Contains("property X : Double read FX write FX", types);
            Assert.Contains("function Demo_Types_TPointToJSON( value : Demo_Types_TPoint) : ISuperObject", types);
            Assert.Contains("Result.D['X'] := value.FX", types);
            Assert.Contains("function Demo_Types_TPointFromJSON( json : ISuperObject) : Demo_Types_TPoint", types);
            Assert.Contains("Result.FX := json.D['X']", types);
        }
    }
}
