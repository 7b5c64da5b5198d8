/*
 * Converts Delphi-style .def definition files into YAML text, one document per file, and passes
 * each one to a caller-supplied action. Interface definitions get their procedure and function
 * signatures turned into define-method entries. Other definitions are run line by line through a
 * state machine keyed by ParserStateType, which turns type sections into records, enums, type
 * aliases and constants. The state machine can also pull in records from other files through
 * from/in/import blocks. A fresh placeholder guid is written into each header and swapped for any
 * guid the file declares once the whole file has been read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Collections;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Interfaces;
using SYDENOR.Code.Generator.Base.Metadata;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Records;
using SYDENOR.Code.Generator.Delphi;
using SYDENOR.Interop.RPC.InterfaceGenerator.Mirror;
using JetBrains.Annotations;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Frontend.Delphi
{
    [UsedImplicitly]
    class Converter : ConverterBase
    {
        /// <summary>
        /// Keywords are tested with StartsWith or equality against the compressed form of a line,
        /// so they must match its leading text exactly.
        /// </summary>
        private const string GuidKeyword = "guid";

        private const string ImportFromKeyword = "from";

        private const string ImportFileKeyword = "in";

        private const string ImportAssemblyKeyword = "using";

        private const string ImportRecordKeyword = "import";

        private const string ImportEnd = "end";

        private const string UnitKeyword = "unit";

        /// <summary>
        /// Matches a single-line procedure signature: group 1 is the name and group 2 is the raw
        /// parameter list between the parentheses.
        /// </summary>
        private static readonly Regex DelphiProcedure = new Regex(@"procedure (\w+)\(([^)]+)\);");

        /// <summary>
        /// Like DelphiProcedure but also takes a return type in group 3, e.g. "function Add(a:
        /// Integer): Integer;" gives Add, "a: Integer" and Integer.
        /// </summary>
        private static readonly Regex DelphiFunction = new Regex(@"function (\w+)\(([^)]+)\)\s*:\s*(\w+);");

        /// <summary>
        /// Splits "name:type;" into group 1 and group 2; the type part may itself hold a colon, as
        /// in "1:(Value:Integer)", because only ';' ends it.
        /// </summary>
        private static readonly Regex RecordMemberDecl = new Regex(@"([^:]+):([^;]+);?");

        private static readonly Regex AliasTypeDecl = new Regex(@"(?<Alias>[^=]+)=(?<Type>[^;]+);");

        /// <summary>
        /// With whitespace ignored in the pattern, this matches a case branch such as
        /// "(Value:Integer)"; Right captures the closing parenthesis only when the branch ends on
        /// the same line.
        /// </summary>
        private static readonly Regex CaseFieldDecl = new Regex(@"\( (?<Name>[^:]+) : (?<Type>[^)]+) (?<Right>[)]?)", RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Turns a fixed-length string such as "String[20]" into its size, which is later rewritten
        /// as a 1-based char array.
        /// </summary>
        private static readonly Regex ShortStringDecl = new Regex(@"[Ss]tring \[ (?<Size>\d+) \]", RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Unanchored and case-insensitive, so a name like "_xReserved", "X_Pad2", "__n3" or
        /// "_Unknown" anywhere in a field id marks it as padding to be skipped.
        /// </summary>
        private static readonly Regex PaddingField = new Regex(
    @"([_][x|o][A-Za-z]*\d*)     # there must be at least one _ and an x (or more)
                | (X_[A-Za-z]*\d*)
                | ([_]+[nx]+[_]*\d+)    # and a number for a padding name
                | (_Unknown)
                ", RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Matches a case header whose text has no spaces between its parts, e.g.
        /// "caseKind:Integerof" gives Name Kind and Type Integer; the name part is optional.
        /// </summary>
        private static readonly Regex TaggedUnionField = new Regex(@"^case ( (?<Name>[^:]+) :)? (?<Type>[_A-Za-z]+)of$", RegexOptions.IgnorePatternWhitespace);


        /// <summary>
        /// Language used to pick the per-language alias of a user-defined type when reading or
        /// adding extensions.
        /// </summary>
        private readonly static Language CurrentLanguage = GetCurrentLanguage<Converter>();

        public Converter(Language language)
            : base(language)
        {
        }

        /// <summary>
        /// Line processor for ReadAndProcessFile; the returned state is fed back in with the next
        /// line, and returning null makes the next call start a fresh state.
        /// </summary>
        private delegate ParserState ConverterFunc(ParserState parserState, SourceLine line, TextWriter yamlOutput);

        /// <summary>
        /// Handler for one ParserStateType; it changes the shared ParserState in place rather than
        /// returning it.
        /// </summary>
        private delegate void StateMachineFunction(ParserState parserState, SourceLine line, TextWriter yamlOutput);

        private static readonly Dictionary<ParserStateType, StateMachineFunction> TypeDeclarationStateMachine;


        /// <summary>
        /// Fills the dispatch table once per process. It passes the distinct ParserStateType
        /// members and non-public static binding flags, and the private static handlers below share
        /// their names with those members.
        /// </summary>
        static Converter()
        {
            TypeDeclarationStateMachine = new Dictionary<ParserStateType, StateMachineFunction>();
            StateMachine.RetrieveStateMachine<ParserStateType, StateMachineFunction>(typeof(Converter),
                EnumEx.GetDistinctEnumMembers<ParserStateType>(), TypeDeclarationStateMachine,
                BindingFlags.Static | BindingFlags.NonPublic);
        }

        public override void ConvertFiles(VariantDirectory<Language> definitionDirectory, IDictionary<string, IList<FileInfo>> definitionFiles, ConvertAction convertAction)
        {
            // Checked up front because the action is needed once per generated file.
            if (convertAction == null)
                throw new ArgumentNullException("convertAction");

            // Only the directory variant for the language this converter was initialized from is
            // scanned, and only its *.def files.
            var delphiFiles = definitionDirectory[InitializedFrom];
            foreach (FileInfo file in delphiFiles.EnumerateFiles("*.def"))
            {
                string name = file.GetIdentifier();
                bool isIface = DefinitionHelpers.IsInterface(name);

                var sb = new StringBuilder(20480);
                using (var yamlOutput = new StringWriter(sb))
                {

                    // The header carries a random placeholder guid. If the definition file
                    // declared its own guid, every occurrence of the placeholder in the finished
                    // text is replaced with it.
                    var guidInfo = WriteYAMLFile(yamlOutput, definitionFiles.Keys, file, name, isIface);
                    if (guidInfo.Item2 != null)
                        sb.Replace(guidInfo.Item1, guidInfo.Item2.Value.ToAlphaNumString());

                    convertAction(name, sb);
                }
            }
        }

        /// <summary>
        /// Writes the YAML header and import list, then streams the file body through the right
        /// line processor. It returns the placeholder guid text together with the last guid the
        /// file declared, if any.
        /// </summary>
        private static Tuple<string, Guid?> WriteYAMLFile(TextWriter yamlOutput, IEnumerable<string> definitionFiles, FileInfo file, string name, bool isIface)
        {
            string guid = Guid.NewGuid().ToAlphaNumString();
            yamlOutput.WriteLine("%YAML 1.2");
            yamlOutput.WriteLine("---");
            yamlOutput.WriteLine("# automatically generated YAML file: {0} UTC", DateTime.UtcNow);
            yamlOutput.WriteLine("# Copyright {0} {1}", new DateTime(2010, 10, 18).CopyrightYear(), ProgramState.Settings.GetActive().CompanyName);
            yamlOutput.WriteLine();
            yamlOutput.WriteLine("{0}:", name);
            yamlOutput.WriteLine(" guid: {0}", guid);
            if (isIface)
            {
                // Only interfaces get a sender-guid, and it is always freshly generated and never
                // replaced afterwards.
                yamlOutput.WriteLine(" sender-guid: {0}", Guid.NewGuid().ToAlphaNumString());
            }

            yamlOutput.WriteLine();
            yamlOutput.WriteLine(" import-from:");
            foreach (var import in new[] { "", ".Collections", ".Collections.Generic", ".Linq" })
            {
                yamlOutput.WriteLine("  - System" + import);
            }

            if (isIface)
            {
                // Interfaces import every other known definition that is not itself an interface,
                // so methods can refer to their types; the file's own name is excluded.
                foreach (var import in definitionFiles.Where(import => import != name && !DefinitionHelpers.IsInterface(import)))
                {
                    yamlOutput.WriteLine("  - " + import);
                }

                yamlOutput.WriteLine();
                yamlOutput.WriteLine(" define-method:");
                // Interface files are read as method signatures under define-method, while all
                // other files go through the type-declaration state machine.
                return Tuple.Create(guid, ReadAndProcessFile(yamlOutput, file, ParseMethod));
            }
            yamlOutput.WriteLine("");
            return Tuple.Create(guid, ReadAndProcessFile(yamlOutput, file, ParseTypeDeclarations));
        }

        public override bool IsCachable { get { return true; } }

        /// <summary>
        /// Blank lines never reach the processor. The guid is read after every line, so a later
        /// guid declaration overrides an earlier one, and it stays remembered even if the state is
        /// later reset to null.
        /// </summary>
        private static Guid? ReadAndProcessFile(TextWriter writer, FileInfo file, ConverterFunc processor)
        {
            using (StreamReader reader = file.OpenText())
            {
                string line;
                ParserState parserState = null;

                Guid? guid = default(Guid?);
                while ((line = reader.ReadLine()) != null)
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;

                    parserState = processor(parserState, new SourceLine(file, line), writer);
                    if (parserState != null && parserState.ContainsKey(ParserStateType.Guid))
                        guid = parserState[ParserStateType.Guid] as Guid?;
                }

                return guid;
            }
        }

        private static ParserState ParseTypeDeclarations(ParserState parserState, SourceLine line, TextWriter writer)
        {
            // The state machine works on the compressed line; lines starting with '#' are treated
            // as comments and leave the state untouched.
            string compressedLine = line.Compressed;
            parserState = parserState ?? new ParserState();
            if (compressedLine.Length > 0 && !compressedLine.StartsWith("#"))
            {
                // Dispatches on the current state, so a line's meaning depends on what came
                // before, e.g. "end;" closes a record only while in InRecordDeclaration.
                TypeDeclarationStateMachine[parserState.State](parserState, line, writer);
                // A bare "end" ends the unit, and returning null discards all state, including
                // stored constants and aliases, for any lines that follow.
                if (compressedLine == ImportEnd)
                    return null;
            }

            return parserState;
        }

        [UsedImplicitly]
        private static void NotFound(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            var original = line.Original.Trim();
            if (compressed == "type")
            {
                parserState.State = ParserStateType.InTypeSection;
            }
            else if (compressed.StartsWith(UnitKeyword))
            {
                // Strips the keyword and the last character, e.g. "unitFoo;" stores Foo.
                parserState[ParserStateType.Unit] = compressed.Substring(UnitKeyword.Length, compressed.Length - UnitKeyword.Length - 1);
            }
            else if (compressed.StartsWith(GuidKeyword))
            {
                // Guid.Parse throws on malformed text, so a bad guid line aborts the conversion of
                // the whole file.
                parserState[ParserStateType.Guid] = Guid.Parse(compressed.Substring(GuidKeyword.Length));
            }
            else if (compressed.StartsWith(ImportFromKeyword))
            {
                // A relative import path can only be resolved against the definition file's own
                // folder, so a line without a file is rejected.
                if (line.File == null || line.File.Directory == null)
                {
                    throw new ArgumentException(Properties.Resources.Converter_MakeAbsolute_Cannot_extract_directory_from_source_file, "line");
                }

                var sourceDirectory = line.File.Directory;
                parserState.State = ParserStateType.ImportFrom;
                // The file name is taken from the original, uncompressed line, which keeps any
                // spaces that are part of the path.
                var fileName = original.Substring(ImportFromKeyword.Length).Trim();
                var absolutePath = sourceDirectory.MakeAbsolute(fileName);
                ProgramState.Logger.Log(typeof(Converter), "absolutePath: {0}", absolutePath);
                parserState.Current = absolutePath;
            }
        }

        [UsedImplicitly]
        private static void ImportFrom(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var original = line.Original.Trim();
            var compressed = line.Compressed;
            if (string.IsNullOrWhiteSpace(parserState[ParserStateType.ImportFrom] as string))
            {
                throw new FileNotFoundException("ImportFrom field is empty!");
            }
            if (!compressed.StartsWith(ImportFileKeyword))
                return;

            parserState.State = ParserStateType.ImportFile;
            parserState.Current = original.Substring(ImportFileKeyword.Length).Trim();
        }

        [UsedImplicitly]
        private static void ImportFile(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            if (compressed.StartsWith(ImportRecordKeyword))
            {
                parserState.State = ParserStateType.ImportRecord;
                parserState.Current =
                    new Regex(compressed.Substring(ImportRecordKeyword.Length).Replace(',', '|').Replace("*", ".+"));
            }
            else if (compressed.StartsWith(ImportAssemblyKeyword))
            {
                parserState[ParserStateType.ImportAssembly] = (compressed.Substring(ImportAssemblyKeyword.Length));
            }

            ImportFrom(parserState, line, writer);
        }

        [UsedImplicitly]
        private static void ImportRecord(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var path = parserState[ParserStateType.ImportFrom].ToString();
            var name = parserState[ParserStateType.ImportFile].ToString();
            ProgramState.Logger.Log(typeof(Converter).Name + ".ImportRecord", "from: {0} file: {1}", path, name);
            var fileInfo = new FileInfo(Path.Combine(path, name));
            using (StreamReader reader = fileInfo.OpenText())
            {
                string importLine;
                var importParser = new ParserState(parserState);
                while ((importLine = reader.ReadLine()) != null)
                {
                    // The returned state is reassigned each time, so an "end" in the imported file
                    // restarts parsing with a fresh state for the rest of that file.
                    importParser = ParseTypeDeclarations(importParser, new SourceLine(fileInfo, importLine), writer);
                }
            }

            parserState.RestorePrevious();
        }

        [UsedImplicitly]
        private static void InEnumDeclaration(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            if (compressed.Contains("{"))
            {
                parserState.State = ParserStateType.InCommentSection;
                return;
            }

            var enumDeclaration = (IEnumMirror)parserState.Current;
            var processCompleted = enumDeclaration.ParseFields(compressed);
            if (processCompleted)
                enumDeclaration.WriteDeclaration(writer, parserState);
        }

        [UsedImplicitly]
        private static void InRecordDeclaration(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            var recordMirror = (IRecordMirror)parserState.Current;
            // "end;" closes the record: its declaration is written at indent level 1 and parsing
            // goes back to the type section.
            if (compressed == "end;")
            {
                recordMirror.WriteDeclaration(writer, 1);
                parserState.State = ParserStateType.InTypeSection;
                return;
            }

            if (compressed.Contains("{"))
            {
                parserState.State = ParserStateType.InCommentSection;
                return;
            }

            // Called when a field's type ends in "record". It creates a nested record named parent
            // name plus field id, adds it to the parent as a member of that type, tags it with a
            // _parent extension and makes it the current object.
            Action<string> onInnerRecord = pFieldID =>
            {
                var memberIdentifier = recordMirror.Name + pFieldID;
                parserState.State = ParserStateType.InInnerRecordSection;
                Console.WriteLine(parserState.ToString());
                var inner = new RecordMirror(memberIdentifier);
                inner.AddAlias(parserState, pFieldID);
                parserState.Current = inner;
                recordMirror.Members.Add(new NameTypePair(pFieldID, memberIdentifier));
                AddExtension(inner, "_parent", recordMirror.Name);
            };


            ParseRecordFieldDefinition(recordMirror, line, onInnerRecord);
        }

        /// <summary>
        /// Parses one record line. Plain fields become members, padding fields are logged and
        /// dropped, and case branches are recorded as extensions so that variant layouts can be
        /// rebuilt. SwitchTypeIDs carries a multi-line case branch from one call to the next.
        /// </summary>
        private static void ParseRecordFieldDefinition(IRecordMirror recordMirror, SourceLine line,
            Action<string> onInnerRecord)
        {
            var compressed = line.Compressed;
            if (string.IsNullOrEmpty(compressed))
                return;

            Match match;
            // Case headers also contain a colon, so they are excluded here and handled by the
            // TaggedUnionField branch further down.
            if (!TaggedUnionField.IsMatch(compressed) && RecordMemberDecl.TryMatch(compressed, out match))
            {
                string fieldID = match.Groups[1].Value.FirstToUpper();
                var fieldType = match.Groups[2].Value;
                var innerRecord = fieldType.EndsWith("record");

                bool isPaddingField = PaddingField.IsMatch(fieldID);

                Match subMatch;
                if (CaseFieldDecl.TryMatch(fieldType, out subMatch))
                {
                    // Example: "1:(Value:Integer)" ends on the same line, so the extension for
                    // Value is set to 1. "2:(A:Integer" instead opens a branch and queues 2 and A.
                    bool finalMemberInCase = !string.IsNullOrEmpty(subMatch.Groups["Right"].Value);

                    var switchMemberID = fieldID;
                    // The selector value before the parenthesis is never treated as padding,
                    // whatever its text.
                    isPaddingField = false;
                    fieldID = subMatch.Groups["Name"].Value.FirstToUpper();
                    fieldType = subMatch.Groups["Type"].Value;
                    if (finalMemberInCase)
                    {
                        AddExtension(recordMirror, RecordMirror.ExtensionSwitchID(fieldID), switchMemberID);
                    }
                    else
                    {

                        recordMirror.SwitchTypeIDs.Add(switchMemberID);
                        // start of new accumulative case key
                        recordMirror.SwitchTypeIDs.Add(fieldID);
                    }
                }
                else if (ShortStringDecl.TryMatch(fieldType, out subMatch))
                {
                    // E.g. String[20] becomes "array[1 .. 20] of char", which the type resolver
                    // then handles like any other array.
                    fieldType = string.Format("array[1 .. {0}] of char", subMatch.Groups["Size"]);
                }
                else if (fieldType.EndsWith(")"))
                {
                    // A trailing ')' closes a multi-line branch. The first queued id is the
                    // selector value and the rest, plus this field, form the key. For example,
                    // queue 2,A,B and field C give a key built from "A,B,C" with value 2, after
                    // which the queue is cleared.
                    var compoundField = recordMirror.SwitchTypeIDs[0];
                    recordMirror.SwitchTypeIDs.RemoveAt(0);

                    fieldType = fieldType.TrimEnd(')');
                    // handle record with alternate layout with case/else syntax, since this field definition terminates a new case
                    recordMirror.SwitchTypeIDs.Add(fieldID);
                    var key = RecordMirror.ExtensionSwitchID(recordMirror.SwitchTypeIDs.ToGenericDeepString(","));

                    AddExtension(recordMirror, key, compoundField);
                    recordMirror.SwitchTypeIDs.Clear();
                }
                else if (recordMirror.SwitchTypeIDs.Count > 0)
                {
                    // continue case
                    recordMirror.SwitchTypeIDs.Add(fieldID);
                }

                // A field that opens an inner record is not resolved as a plain type; the callback
                // decides whether nesting is allowed.
                if (innerRecord)
                    onInnerRecord(fieldID);
                else if (isPaddingField)
                    ProgramState.Logger.Log(recordMirror, "skipping padding {0} -> {1}", fieldID, fieldType);
                else
                    ResolveDelphiFieldType(recordMirror, fieldID, fieldType);
            }
            else if (TaggedUnionField.TryMatch(compressed, out match))
            {
                var variantID = match.Groups["Name"].Value;

                var caseSelector = match.Groups["Type"].Value;

                // Stores the selector type and optional variant name under "case type", e.g.
                // "Integer,Kind".
                AddExtension(recordMirror, "case type",
                    caseSelector + "," + variantID);
            }
            else
            {
                // Lines that match no known form are logged as an ArgumentException and skipped,
                // so parsing carries on.
                ProgramState.Logger.Log(recordMirror, new ArgumentException(string.Format("cannot resolve: {0}", compressed)));
            }
        }



        /// <summary>
        /// Extensions live on the type's alias for CurrentLanguage, so AddAlias must have been
        /// called on the type before this is used.
        /// </summary>
        private static void AddExtension(IUserDefinedType userDefinedType, string key, string value)
        {
            userDefinedType[CurrentLanguage].Extension.Add(key, value);
        }

        private static bool HasExtension(IUserDefinedType userDefinedType, string key)
        {
            var alias = userDefinedType[CurrentLanguage];
            return alias != null && alias.Extension.ContainsKey(key);
        }



        /// <summary>
        /// Resolves a field's type and adds it as a member, using the array-dimension-specific C#
        /// form.
        /// </summary>
        private static void ResolveDelphiFieldType(IADTMirror adtMirror, string fieldID, string fieldType)
        {
            var typeAlias = GenTypeMirror.CreateFromDelphi(fieldType, null, null);

            // special case for top-level case-record with nullable outer annotations
            if (HasExtension(adtMirror, "_parent"))
                typeAlias.Mirrored.IsNullable = true;

            adtMirror.Members.Add(
                new SYDENOR.Code.Generator.Base.Infrastructure.NameTypePair(fieldID, typeAlias.ToCSDecl(true)));
        }




        /// <summary>
        /// The constant resolver lets array bounds refer to constants stored earlier in the state,
        /// e.g. MaxLen stored as 16 resolves to 16. Unknown names give null, as do values that
        /// TryToInt32 cannot read as an integer.
        /// </summary>
        private static string ResolveDelphiType(ParserState parserState, string typeToResolve, bool specificArrayDimensions = false)
        {
            ConstantResolver constantResolver = pConstantName =>
            {
                var constantValue = parserState[pConstantName];
                return constantValue == null ? null : (long?)constantValue.ToString().TryToInt32(NumberStyles.Any);
            };
            return GenTypeMirror.CreateFromDelphi(typeToResolve, null, constantResolver).ToCSDecl(specificArrayDimensions);
        }

        [UsedImplicitly]
        private static void InInnerRecordSection(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            var recordMirror = (IRecordMirror)parserState.Current;
            if (compressed == "end;")
            {
                recordMirror.WriteDeclaration(writer, 1);
                parserState.RestorePrevious();
                return;
            }

            if (compressed.Contains("{"))
            {
                parserState.State = ParserStateType.InCommentSection;
                return;
            }

            Action<string> onInnerRecord = fieldID => { throw new NotSupportedException(string.Format("Recursive inner record in {0} declaration not supported!", fieldID)); };
            ParseRecordFieldDefinition(recordMirror, line, onInnerRecord);
        }

        [UsedImplicitly]
        private static void InCommentSection(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            if (compressed.Contains("}"))
            {
                parserState.RestorePrevious();
            }
            else
            {
                ProgramState.Logger.Log(typeof(Converter), "comment: {0}", compressed);
            }
        }

        [UsedImplicitly]
        private static void InTypeSection(ParserState parserState, SourceLine line, TextWriter writer)
        {
            var compressed = line.Compressed;
            int eqIndex = compressed.IndexOf('=');
            // The type name is the text before the first '=', or null if the line has none.
            var typeName = eqIndex > 0 ? compressed.Substring(0, eqIndex) : null;

            if (compressed.Contains("{"))
            {
                parserState.State = ParserStateType.InCommentSection;
                return;
            }

            if (compressed.EndsWith("=record") || compressed.EndsWith("=packedrecord"))
            {
                parserState.State = ParserStateType.InRecordDeclaration;
                var recordMirror = new RecordMirror(typeName);
                recordMirror.AddAlias(parserState, typeName);
                parserState.Current = recordMirror;
            }
            else if (compressed.Contains("=("))
            {
                parserState.State = ParserStateType.InEnumDeclaration;
                var enumMirror = new EnumMirror(typeName);

                enumMirror.AddAlias(parserState, typeName);
                parserState.Current = enumMirror;
                // The enum's values may start on the header line itself, so the text after '(' is
                // parsed at once, and a one-line enum is written right away.
                var processCompleted = enumMirror.ParseFields(compressed.Substring(compressed.IndexOf('(') + 1));
                if (processCompleted)
                    enumMirror.WriteDeclaration(writer, parserState);
            }

            else if (compressed.Contains("=") && compressed.EndsWith(";"))
            {

                Match match;
                if (AliasTypeDecl.TryMatch(compressed, out match))
                {

                    // sometimes the declarator introduces a named constant
                    var alias = match.Groups["Alias"].Value;
                    var type = match.Groups["Type"].Value;
                    long constID;
                    // A value parsed as a number by TryParseBasedOnPrefix with the "$" prefix
                    // becomes a named constant. It is stored in the state so later array bounds
                    // and types can refer to it.
                    if (type.TryParseBasedOnPrefix(out constID, "$"))
                    {
                        writer.WriteLine(" define-constant:");
                        writer.WriteLine("  - {0}: {1:d}", alias, constID);

                        parserState[alias] = constID;
                        return;
                    }

                    writer.WriteLine(" define-typealias:");
                    // The alias is written and stored under its .NET-style name, so later
                    // resolution looks it up by that name rather than by the Delphi one.
                    string varAlias = alias.DelphiToDotNetName();

                    string resolvedType = ResolveDelphiType(parserState, type, true);

                    writer.WriteLine("  - {0}: {1}", varAlias, resolvedType);
                    parserState[varAlias] = resolvedType;

                }
            }
            else if (compressed == "implementation")
            {
                parserState.State = ParserStateType.NotFound;
            }
        }
        /// <summary>
        /// Writes one define-method entry for each line that matches a function or procedure
        /// signature; other lines are ignored. Parameter modifiers are removed and parameter groups
        /// are expanded into one entry per name.
        /// </summary>
        private static ParserState ParseMethod(ParserState parserState, SourceLine line, TextWriter writer)
        {
            if (writer == null)
                throw new ArgumentNullException("writer");

            ITypeTuple returnType = null;
            // Only single-line signatures are recognized, because both patterns need the whole
            // declaration, ending in ';', on one line.
            Match functionMatch = DelphiFunction.Match(line.Original);

            if (functionMatch.Success)
            {
                returnType = GenTypeMirror.CreateFromDelphi(functionMatch.Groups[3].Value, null, null);
            }

            Match match = functionMatch.Success
                ? functionMatch
                : DelphiProcedure.Match(line.Original);

            if (match.Success)
            {
                var methodName = match.Groups[1].Value;
                var parameters = match.Groups[2].Value;
                var modifiers = EnumEx.GetDistinctEnumMembers<ParameterModifier>();
                var modifierRegEx =
                    string.Join("|", modifiers.Select(pModifier => pModifier.ToString().ToLowerInvariant()));
                // Builds an alternation of all ParameterModifier names in lower case followed by
                // whitespace, e.g. "const x: Integer" becomes "x: Integer". Any matched word that
                // is not a known modifier throws.
                var regEx = new Regex(string.Format(@"({0})\s+", modifierRegEx));
                var parametersCSIfied = regEx.Replace(parameters, modifierMatch =>
                {
                    ParameterModifier result;
                    if (Enum.TryParse(modifierMatch.Value, true, out result))
                        return string.Empty;
                    throw new NotSupportedException(string.Format("{0} is not a recognized delphi parameter modifier!", modifierMatch.Value));
                }).Split(';');

                writer.WriteLine("  {0}:", methodName);

                // Each method gets a new random guid on every run.
                writer.WriteLine("   guid: {0}", Guid.NewGuid().ToAlphaNumString());

                if (returnType != null)
                {
                    // Prefers the full .NET type name and falls back to the mirrored identifier
                    // for types with no .NET counterpart.
                    writer.WriteLine("   return: {0}", returnType.DotNet != null ? returnType.DotNet.FullName : returnType.Mirrored.Identifier);
                }

                if (parametersCSIfied.Length > 0)
                {
                    writer.WriteLine("   in:");

                    // Example: "a, b: Integer; c: Double=0" becomes groups "a, b: Integer" and "
                    // c: Double=0". The default after '=' is dropped, the names are split on ',',
                    // and the output is one line for each of a, b and c with its resolved type.
                    parametersCSIfied.Select(parameter => new { parameter, paramSplit = parameter.Split(':') })
                                     .Select(
                                         a =>
                                         new
                                         {
                                             a,
                                             typeDefaultSplit = a.paramSplit[1].Split('=')
                                         })
                                     .Select(
                                         a =>
                                         new
                                         {
                                             a,
                                             paramDef = new
                                             {
                                                 Vars = a.a.paramSplit[0].Split(','),
                                                 ResolvedType = ResolveDelphiType(parserState, a.typeDefaultSplit[0].Trim())
                                             }
                                         })
                                     .SelectMany(a => a.paramDef.Vars,
                                                 (a, varName) => string.Format("    - {0}: {1}", varName.Trim(), a.paramDef.ResolvedType))
                                     .ForEach(writer.WriteLine);
                }
                // A blank line separates consecutive method entries.
                writer.WriteLine();
            }

            return parserState;
        }
    }
}
