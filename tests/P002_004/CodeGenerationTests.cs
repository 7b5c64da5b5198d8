/*
 * Builds C# and Delphi code models from the generator's Gen classes, writes them to a temporary
 * folder and compares the written lines with the expected source. The C# module is also compiled
 * in memory with CodeDom, and a generated method is invoked. WriteAndRead gives each module its
 * own folder and removes it afterwards. CodeLines keeps only trimmed, non-empty, non-comment
 * lines, so indentation and header comments do not affect the comparison.
 */
using System;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using Xunit;
using CS = SYDENOR.Code.Generator.CSharp;
using D = SYDENOR.Code.Generator.Delphi;

namespace SYDENOR.Tests.P002_004
{
    public class CodeGenerationTests
    {
        private static string WriteAndRead(IGenModule module)
        {
            // Directory must be set before Write, because the module writes its FileName into it.
            module.Directory = Path.Combine(Path.GetTempPath(), "P002_004_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(module.Directory);
            try
            {
                module.Write();
                return File.ReadAllText(Path.Combine(module.Directory, module.FileName));
            }
            finally
            {
                // This runs even when Write throws, so no folder is left behind.
                Directory.Delete(module.Directory, true);
            }
        }

        private static string[] CodeLines(string text)
        {
            // Splitting on '\n' and then trimming also removes any '\r', so the comparison works
            // with either line ending.
            return text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("//")).ToArray();
        }

        [Fact]
        public void CSharpModuleIsWrittenAsCompilableCode()
        {
            var module = new CS.GenModule("Sample", "ACME");
            var ns = new CS.GenNamespace("Acme.Sample");
            module.Namespace = ns;
            ns.Add((IGenImport) new CS.GenImport("System"));
            var widget = new CS.GenClass("Widget", GenMemberMode.Public);
            // The attribute is written with its full .NET name, as
            // "[System.SerializableAttribute]" in the expected lines.
            widget.Attributes.Add(new CS.GenAttribute(CS.GenTypeMirror.CreateFromDotNet(typeof(SerializableAttribute), true)));
            widget.Add(new CS.GenProperty("Name", CS.GenTypeMirror.String, GenMemberMode.Public, true));
            widget.Add(new CS.GenSimpleMethod("Twice", CS.GenTypeMirror.Int32, GenMemberMode.Public | GenMemberMode.Static,
                new GenAnonBody("return x * 2"), new ParameterTuple(CS.GenTypeMirror.Int32, "x")));
            // GenConst takes no mode, and the expected line carries no access keyword.
            widget.Add(new CS.GenConst("Answer", CS.GenTypeMirror.Int32, 42));
            ns.Add(widget);
            // Constants added without values are numbered from 0 in the order they are added.
            var color = new CS.GenEnum("Color", null);
            color.Add(new CS.GenEnumConstant("Red"));
            color.Add(new CS.GenEnumConstant("Green"));
            ns.Add(color);

            var text = WriteAndRead(module);

            // Each GenAnonBody statement gets a ';' appended, and the Name property comes out with
            // auto get and set accessors.
            Assert.Equal(new[]
            {
                "namespace Acme.Sample {", "using System;",
                "[System.SerializableAttribute] public class Widget {",
                "public System.String Name {", "get;", "set;", "}",
                "public static System.Int32 Twice(System.Int32 x) {", "return x * 2;", "}",
                "const System.Int32 Answer = 42;", "}",
                "public enum Color {", "Red = 0,", "Green = 1,", "}", "}"
            }, CodeLines(text));

            // Only System.dll is referenced. Warnings are ignored, and errors are listed as text
            // so a failure shows them.
            var results = new CSharpCodeProvider().CompileAssemblyFromSource(
                new CompilerParameters(new[] { "System.dll" }) { GenerateInMemory = true }, text);
            Assert.Empty(results.Errors.Cast<CompilerError>().Where(e => !e.IsWarning).Select(e => e.ToString()));
            var type = results.CompiledAssembly.GetType("Acme.Sample.Widget");
            // Twice(3) must return 6, boxed as an int.
            Assert.Equal(6, type.GetMethod("Twice").Invoke(null, new object[] { 3 }));
        }

        [Fact]
        public void DelphiInterfaceInheritsItsGivenBase()
        {
            // The expected text keeps two spaces before '=', exactly as the generator writes
            // interface headers.
            var iface = new D.GenIface("IWidget2", true, D.GenTypeMirror.CreateFromDelphi("IWidget"));

            Assert.Equal("IWidget2  = interface(IWidget)", iface.Lines(0).First().ToString().Trim());
        }

        [Fact]
        public void PlaceholdersClonedDefaultsAndEmptyParameterListsAreKept()
        {
            // Placeholders are '$' plus a number. "$10" must be replaced as a whole by "b"; if
            // "$1" were replaced first, it would give "a0" instead.
            var body = new GenAnonBody("x := $1 + $10");
            body.AddReplacer(1, "a").AddReplacer(10, "b");
            // The parameter is optional with a default of 5 and is deep-cloned first, so the clone
            // must carry the default into the declarator as "= 5".
            var parameter = new ParameterTuple(CS.GenTypeMirror.Int32, "x", GenPassMode.OptionalWithValue, 5).DeepCloneOp();
            var method = new CS.GenSimpleMethod("F", CS.GenTypeMirror.Int32, GenMemberMode.Public, new GenAnonBody("return x"), parameter);

            Assert.Equal("x := a + b;", body.Lines(0).Single().ToString().Trim());
            Assert.Equal("public System.Int32 F(System.Int32 x = 5) {", method.DeclaratorLine(0).ToString().Trim());
            // An empty parameter list gives 0 array dimensions.
            Assert.Equal(0, new IParameterTuple[0].MaxNumberOfArrayDimensions());
        }

        [Fact]
        public void DelphiUnitIsWrittenWithSectionsTypesAndStatements()
        {
            var module = new D.GenModule("SampleUnit", "ACME");
            var ns = new D.GenNamespace("SampleUnit");
            module.Namespace = ns;
            ns.Add(D.GenImport.FromString("SysUtils"));
            ns.Add(D.GenImport.FromString("Classes"));
            var widget = new D.GenClass("TWidget", GenMemberMode.Public, D.GenTypeMirror.Object);
            ns.Add(widget);
            // The property and the private field are both declared from the name "Name". The field
            // is written as "FName : WideString", and the property reads and writes FName.
            widget.Add(new D.GenProperty("Name", new ParameterTuple(D.GenTypeMirror.String, "Name")));
            widget[GenSectionKind.Private].Add(new D.GenFieldDecl(D.GenProperty.Variable("Name", D.GenTypeMirror.String)));
            var @case = new D.GenSwitch("i");
            // The case body is wrapped in begin and end, and the switch itself becomes the body of
            // the for loop.
            @case.Add(new D.GenSwitchCase("1", new D.GenSimpleBlock("Result := Result + 1")));
            var sum = new D.GenSimpleMethod("Sum", D.GenTypeMirror.Int32, GenMemberMode.Public, new IGenMultiLine[]
            {
                new D.GenAssignment("Result", new GenAnonBody("0")),
                new D.GenForLoop("i", "1", "3", D.GenForLoop.LoopDirection.To, @case),
                new D.GenSimpleIfThen("Result > 2", new GenAnonBody("Result := 2"))
            }, new ParameterTuple(D.GenTypeMirror.Int32, "x"));
            // A body added to the method lands in its var section before begin, as the expected
            // implementation shows.
            sum.Add(new GenAnonBody("i : Integer"));
            widget.Add(sum);
            var iface = new D.GenIface("IWidget");
            // The GUID is written in brackets and braces after the interface header, and an
            // interface with no given base inherits IInterface.
            iface.Attributes.Add(new D.GenGuidAttribute(new Guid("6F9619FF-8B86-D011-B42D-00CF4FC964FF")));
            ns.Add(iface);
            // A null return type makes the method a procedure.
            iface.Add(new D.GenIfaceMethod("Ping", null, GenMemberMode.None, new IParameterTuple[0]));
            var color = new D.GenEnum("TColor", null);
            // Both constants are given -1 and come out numbered 0 and 1 in the order added. Each
            // is prefixed with the enum's name, and the last one has no trailing comma.
            color.Add(new D.GenEnumConstant(-1, "Red"));
            color.Add(new D.GenEnumConstant(-1, "Green"));
            ns.Add(color);

            // Declarations go under interface and method bodies under implementation, where the
            // method is qualified as TWidget.Sum; the unit ends with "end.".
            Assert.Equal(new[]
            {
                "unit SampleUnit;", "interface", "uses", "SysUtils,", "Classes;", "type",
                "TWidget = class(TObject)", "private", "FName : WideString;",
                "public", "property Name : WideString read FName write FName;", "function Sum( x : LongInt) : LongInt;", "end;",
                "IWidget  = interface(IInterface)['{6F9619FF-8B86-D011-B42D-00CF4FC964FF}']", "procedure Ping();", "end;",
                "TColor = (", "TColor_Red = 0,", "TColor_Green = 1", ");",
                "implementation",
                "function TWidget.Sum( x : LongInt) : LongInt;", "var", "i : Integer;", "begin",
                "Result := 0;",
                "for i := 1 to 3 do", "begin", "case i of", "1:", "begin", "Result := Result + 1;", "end;", "end;", "end;",
                "if Result > 2 then", "begin", "Result := 2;", "end;",
                "end;",
                "end."
            }, CodeLines(WriteAndRead(module)));
        }
    }
}
