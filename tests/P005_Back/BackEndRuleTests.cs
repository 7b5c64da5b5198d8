/*
 * Checks rules of the Delphi back end: how overloaded methods are named, how record serializers
 * walk array fields (including nested arrays, each with its own loop counter), which array aliases
 * get declared, and that code text and method names pass through unchanged. Some tests run the
 * whole back end with BackEnd.Run on YAML text and look up the generated units by file name.
 * Others build a single method with the Backend class and turn it into text with Render. The
 * ProgramState collection keeps them from running in parallel with other tests that replace the
 * shared static ProgramState.
 */
using System;
using System.IO;
using System.Linq;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Delphi;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi;
using Xunit;

namespace SYDENOR.Tests.P005_Back
{
    [Collection("ProgramState")]
    public class BackEndRuleTests
    {
        [Fact]
        public void OverloadNames_OverloadsAreNamedAfterTheirParameterTypes_SingleMethodsKeepTheirName()
        {
            // Adds a method with no overload to the interface definition. Its two-space indent
            // puts Sub beside the Add entries under define-method, which ends IfaceFile.
            const string single = "\n  Sub:\n   guid: 4c0ffee0000040008000000000000003\n   in:\n    - a: System.Int32\n";
            // a namespace of its own: the parser caches resolved types by name for a minute
            var units = BackEnd.Run("Rule.ICalc.g.yml", Tuple.Create("Rule.Types.g.yml", BackEnd.TypeFile.Replace("Demo.", "Rule.")), Tuple.Create("Rule.ICalc.g.yml", (BackEnd.IfaceFile + single).Replace("Demo.", "Rule.")));

            var iface = units["Rule_Calc.pas"];
            // Each Add overload is named after its parameter types (Longint Longint, and Double
            // plus the record), so no plain AddHandler is left.
            Assert.Contains("AddWithLongintLongintHandler = function(", iface);
            Assert.Contains("AddWithDoubleRule_types_tpointHandler = function(", iface);
            Assert.Contains("SubHandler = function(", iface);
            // Sub has no return entry, yet it still gets a return handler whose returnArg is
            // WordBool.
            Assert.Contains("SubReturnHandler = procedure( guids : ArrayofTGUID; returnArg : WordBool) of object", iface);
            Assert.DoesNotContain("AddHandler", iface);
            Assert.Contains("procedure TCalcSender.FireSub( a : LongInt)", units["Rule_CalcSender.pas"]);
        }

        [Theory]
        [InlineData("array of LongInt", "I", true)]
        [InlineData("array[1..4] of Double", "D", false)]
        public void RecordSerializers_WalkArrayFieldsElementByElement(string fieldType, string accessor, bool dynamic)
        {
            var backend = new Backend(Language.Delphi);
            var record = GenTypeMirror.CreateFromDelphi("TBag");
            // The field is named Items, but the serializers reach it through its backing field
            // FItems.
            var field = backend.CreateProperty(Tuple.Create("Items", GenTypeMirror.CreateFromDelphi(fieldType))).Property;

            var packer = Render(backend.CreatePackerMethod(record, 1, new[] { field }));
            var unpacker = Render(backend.CreateUnpackerMethod(record, 1, new[] { field }));

            Assert.Contains("i0 : Integer;", packer);
            // The loop counts from 0 and adds Low(...), so one shape serves arrays of any lower
            // bound; for array[1..4], i0 = 0 writes element 1.
            Assert.Contains("begin Result.O['Items'] := SA([]); for i0 := 0 to Length(value.FItems) - 1 do Result.O['Items'].AsArray." + accessor + "[i0] := value.FItems[Low(value.FItems) + i0]; end;", packer);
            var loop = "for i0 := 0 to json.O['Items'].AsArray.Length - 1 do Result.FItems[Low(Result.FItems) + i0] := json.O['Items'].AsArray." + accessor + "[i0]";
            Assert.Contains(dynamic ? "begin SetLength(Result.FItems, json.O['Items'].AsArray.Length); " + loop + "; end;" : loop + ";", unpacker);
            // SetLength appears only in the unpacker for the dynamic case.
            Assert.Equal(dynamic, unpacker.Contains("SetLength"));
        }

        [Fact]
        public void RecordSerializers_InnerRecordArraysCountTheirFieldLoopsOn()
        {
            // Box holds an array of BoxSlot, and each BoxSlot holds an Int32 array, so packing a
            // Box needs one loop inside another.
            const string types = "%YAML 1.2\n---\nNest.Types:\n guid: " + BackEnd.TypeGuid + "\n import-from:\n  - System\n define-record:\n  BoxSlot:\n" +
                "   - Alias Delphi:\n      Unit: NestTypes\n      Name: Slot\n      _parent: Box\n   - Cells: System.Int32[* .. *]\n" +
                " define-record:\n  Box:\n   - Alias Delphi:\n      Unit: NestTypes\n      Name: TBox\n   - Slots: BoxSlot[* .. *]\n";

            var unit = BackEnd.Run("Nest.Types.g.yml", Tuple.Create("Nest.Types.g.yml", types))["Nest_Types.pas"];

            // The outer loop uses i0 and the inner one i1. The inner array is reached through the
            // outer element at Low(value.Slots) + i0.
            Assert.Contains("for i0 := 0 to Length(value.Slots) - 1 do begin Result.O['Slots'].AsArray.O[i0] := SO; begin Result.O['Slots'].AsArray.O[i0].O['Cells'] := SA([]); for i1 := 0 to Length(value.Slots[Low(value.Slots) + i0].Cells) - 1 do", unit);
            Assert.Contains("for i0 := 0 to json.O['Slots'].AsArray.Length - 1 do begin begin SetLength(Result.Slots[Low(Result.Slots) + i0].Cells, json.O['Slots'].AsArray.O[i0].O['Cells'].AsArray.Length); for i1 :=", unit);
            // Both counters must be declared in the var block of each serializer, not just the
            // first.
            Assert.Matches(@"function TBoxToJSON\( value : TBox\) : ISuperObject;\s*var\s*i0 : Integer;\s*i1 : Integer;", unit);
            Assert.Matches(@"function TBoxFromJSON\( json : ISuperObject\) : TBox;\s*var\s*i0 : Integer;\s*i1 : Integer;", unit);
        }

        [Fact]
        public void ArrayAliases_AllAreDeclared_TheGuidArrayOfGuidClassExIsNot()
        {
            // A method whose two array parameters, Guid[] and Int32[], make the back end want an
            // array alias for each.
            const string iface = "%YAML 1.2\n---\nMark.IMark:\n guid: " + BackEnd.IfaceGuid + "\n sender-guid: " + BackEnd.SenderGuid +
                "\n import-from:\n  - System\n define-method:\n  Mark:\n   guid: " + BackEnd.IntAddGuid + "\n   in:\n    - g: System.Guid[]\n    - n: System.Int32[]\n";

            var unit = BackEnd.Run("Mark.IMark.g.yml", Tuple.Create("Mark.IMark.g.yml", iface))["Mark_Mark.pas"];

            Assert.Contains("ArrayofLongInt = array of LongInt;", unit);
            // The Int32 array gets its alias. No alias is written for the Guid array.
            Assert.DoesNotContain("ArrayofTGUID = array of TGUID", unit);
        }

        [Fact]
        public void PlainCodeWithBraces_IsWrittenAsItIs()
        {
            var method = new GenSimpleMethod("Run", GenTypeMirror.Void, GenMemberMode.Public);
            // The + operator adds the text to the method body; the returned helper is not needed.
            _ = new BodyHelper(method) + "{ done }";

            Assert.Contains("{ done }", Render(method));
            // A name holding a brace is written as it is, followed by the argument list in the
            // form "( x)".
            Assert.Equal("Log{( x)", CallProbe.Of("Log{"));
        }

        /// <summary>
        /// Derives from Backend only to reach its Call helper from a static method. The private
        /// constructor keeps it from being created.
        /// </summary>
        private sealed class CallProbe : Backend
        {
            private CallProbe() : base(Language.Delphi) { }

            public static string Of(string methodName)
            {
                return Call(methodName, "x").ToString();
            }
        }

        private static string Render(IGenMethod method)
        {
            // Renders at indent level 0, drops null lines, turns indentation markers into text and
            // joins the lines with "\n", so assertions search one string.
            return string.Join("\n", method.Lines(0).Where(line => line != null).Select(line => line.ReplaceIndentation()));
        }
    }
}
