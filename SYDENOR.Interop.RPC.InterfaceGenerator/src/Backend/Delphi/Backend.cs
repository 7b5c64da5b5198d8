/*
 * Generates Delphi-specific output for the RPC interface generator: it writes Delphi package
 * (.dpk) files and supplies the backend hooks that build Delphi generator objects such as enums,
 * properties, classes, interfaces, GUID constants, type aliases and unit imports. Delphi has no
 * nested namespaces here, so names are flattened: dots become underscores, namespace and simple
 * name are joined by an underscore, and leading "T" or "_I" type prefixes are stripped before the
 * "T" class prefix is added back. GUIDs are emitted as static class variables and assigned in the
 * unit's initialization section, and later code reaches them through the same constant-class
 * identifier and constant name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Linq;
using System.Reflection;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Delphi;
using SYDENOR.Code.Generator.Generators.Base;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Interop.RPC.Shared.Settings;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    // ReSharper disable once PartialTypeWithSinglePart
    public partial class Backend : BackendBase
    {
        /// <summary>
        /// Sorts unit descriptors into the package's requires and contains lists, then hands them
        /// to the writer overload below. A unit that has an Assembly and is also marked Generated
        /// lands in both lists.
        /// </summary>
        private static void WriteDpkFile(PackageFileInfo packageFileInfo, params IEnumerable<UnitDesciptor>[] unitSources)
        {
            var unitList = unitSources.Flatten().ToList();

            // external units:
            // e.g. sl_Unit in '..\..\rmilauncher\common\components\sl_Unit.pas'
            var requires = new HashSet<string>(unitList.Where(unit => !string.IsNullOrWhiteSpace(unit.Assembly)).Select(unit => unit.Assembly));

            // local units
            // e.g. rmi_BetterClient_ifaces
            var contains =
                new HashSet<string>(unitList.Where(unit => unit.Assembly == null || unit.Generated)
                                            .Where(unit => !string.IsNullOrWhiteSpace(unit.Unit))
                                            .Where(unit => !string.IsNullOrWhiteSpace(unit.File))
                                            .Select(unit => $"{unit.Unit} in '{unit.File}'"));

            WriteDpkFile(packageFileInfo, requires, contains);
        }

        /// <summary>
        /// FileMode.Create overwrites any existing .dpk at the computed path. The output order is:
        /// package header, compiler directives, requires section, contains section, and the closing
        /// "end.".
        /// </summary>
        private static void WriteDpkFile(PackageFileInfo packageFileInfo, IEnumerable<string> requires, IEnumerable<string> contains)
        {
            using (var sw = new StreamWriter(new FileStream(packageFileInfo.PackageFilePath(".dpk"), FileMode.Create), Encoding.UTF8))
            {
                sw.WriteLine("package {0};", packageFileInfo.Name);
                sw.WriteLine();

                // Each directive has its braces trimmed and is parsed by GenDirective.FromString;
                // what is written below is the parsed Directive.Content, not the raw string.
                var defaultDirectives =
                    new[]
                    {
                        "{$R *.res}",
                        "{$ALIGN 8}",
                        "{$ASSERTIONS ON}",
                        "{$BOOLEVAL OFF}",
                        "{$DEBUGINFO ON}",
                        "{$EXTENDEDSYNTAX ON}",
                        "{$IMPORTEDDATA ON}",
                        "{$IOCHECKS ON}",
                        "{$LOCALSYMBOLS ON}",
                        "{$LONGSTRINGS ON}",
                        "{$OPENSTRINGS ON}",
                        "{$OPTIMIZATION ON}",
                        "{$OVERFLOWCHECKS OFF}",
                        "{$RANGECHECKS OFF}",
                        "{$REFERENCEINFO ON}",
                        "{$SAFEDIVIDE OFF}",
                        "{$STACKFRAMES OFF}",
                        "{$TYPEDADDRESS OFF}",
                        "{$VARSTRINGCHECKS ON}",
                        "{$WRITEABLECONST OFF}",
                        "{$MINENUMSIZE 1}",
                        "{$IMAGEBASE $400000}",
                        "{$IMPLICITBUILD ON}",
                    }.Select(directive => GenDirective.FromString(directive.Trim('{', '}')));

                defaultDirectives.ForEach(directive => sw.WriteLine(directive.Directive.Content));
                sw.WriteLine();

                // Writes a section keyword, then the entries on separate lines indented by three
                // spaces, joined by commas and ended with a semicolon. For example, entries A and
                // B give "   A," and "   B;".
                Action<TextWriter, string, IEnumerable<string>> writeSection =
                    (pWriter, pSection, pEntries) =>
                    {
                        pWriter.WriteLine(pSection);
                        pWriter.WriteLine("{0}{1};", "   ", string.Join("," + Environment.NewLine + "   ", pEntries));
                        pWriter.WriteLine();
                    };

                writeSection(sw, "requires", requires);
                writeSection(sw, "contains", contains);

                sw.WriteLine("end.");
            }
        }



        // registers all created components
        private void RegisterComponents(IGenModule iface, IEnumerable<IGenModule> additionalModules)
        {
            // Builds a Delphi registration call from the module's namespace identifier as the
            // palette page and "T" plus the type name of the module identifier as the component
            // class.
            Func<IGenModule, string> registerStatement =
                pComponent => $"RegisterComponents('{pComponent.Namespace.Identifier}', [T{GetFullyQualified(pComponent.Identifier).TypeName}])";

            // create component registration statements for all additional modules
            var stmts = additionalModules.Select(component => new { Register = registerStatement(component), Uses = component.Identifier }).ToList();

            // All registration calls go into one static Register procedure added to the interface
            // module's namespace.
            iface.Namespace.Add(new GenSimpleMethod("Register", GetVoid(), GenMemberMode.Static, new GenAnonBody(stmts.Select(stmt => stmt.Register).ToList())));

            foreach (var stmt in stmts)
            {
                // Each registered component's module is imported in the implementation section so
                // the Register body can resolve its class.
                iface.Namespace[GenSectionKind.Implementation].AddSingle(new GenImport(stmt.Uses));
            }
        }



        //////////////////////////////////////////////////////////////////////////
        /// 
        /// public interface  
        /// 


        public override bool IsCachable => true;

        public override IGenEnumConstant CreateEnumConstant(Tuple<string, long?> member)
        {
            // Item2 may be null, which leaves the constant without an explicit value.
            return new GenEnumConstant(-1, member.Item1) {Constant = member.Item2};
        }

        public override IPropertyTuple CreateProperty(Tuple<string, ITypeTuple> typeInformation, GenMemberMode mode = GenMemberMode.Instance, bool autoGenerate = true)
        {
            // With autoGenerate, a backing variable is created and returned as a field declaration
            // beside the property; this branch does not use mode. Without it, the property uses
            // mode and has no backing field.
            if (autoGenerate)
            {
                var variable = GenProperty.Variable(typeInformation.Item1, typeInformation.Item2);
                return new PropertyTuple(new GenProperty(typeInformation.Item1, variable), new GenFieldDecl(variable));
            }

            return new PropertyTuple(new GenProperty(typeInformation.Item1, typeInformation.Item2, mode), null);
        }

        // ReSharper disable once UnusedMember.Local
        public override void AddUsing(IGenNamespace nameSpace, string genImport, bool reduce = true)
        {
            // Wraps the unit name in a GenImport and delegates to the IGenImport overload, which
            // ignores reduce.
            AddUsing(nameSpace, new GenImport(genImport), reduce);
        }

        // ReSharper disable once UnusedMember.Local
        /// <summary>
        /// Not supported in delphi context
        /// </summary>
        public override void AddConstants(IGenClass constantClass, IEnumerable<Tuple<string,object>> constantDefs)
        {
            // Every call throws, so callers must not use the class-based constant path with this
            // backend.
            throw new NotSupportedException();
        }
        

        public override void AddAliases(IGenModule genModule, bool prepend, IEnumerable<Tuple<string, string>> typeAliasDefinitions)
        {
            AddAliases(genModule.Namespace, prepend, typeAliasDefinitions);
        }
        /// <summary>
        /// Returns true for the GuidArray definition, so AddAliases never adds it. Otherwise the
        /// match is case-insensitive on the member's ToString text.
        /// </summary>
        static bool AliasAlreadyDefined(IGenBlock<IGenMultiLine> section, string definition)
        {
            Func<IGenMultiLine, string, bool> compare =
                (pElement, pDef) => string.Equals(pElement.ToString(), pDef, StringComparison.InvariantCultureIgnoreCase);

            return string.Equals(definition, GuidArray, StringComparison.InvariantCultureIgnoreCase) || section.Members.Any(pMember => compare(pMember, definition));
        }
        public override void AddAliases(IGenNamespace @namespace, bool prepend, IEnumerable<Tuple<string, string>> typeAliasDefinitions)
        {
            // Aliases go into the type block of the interface section.
            var section = @namespace[GenSectionKind.Interface][GenSectionKind.Type];

            Action<string> SafeAdd =
                pDefinition =>
                {
                    if (AliasAlreadyDefined(section, pDefinition))
                    {
                        return;
                    }
                    var stmt = new GenAnonBody(pDefinition);

                    if (prepend)
                    {
                        section.Prepend(stmt);
                    }
                    else
                    {
                        section.Add(stmt);
                    }
                };

            foreach (var typeAlias in typeAliasDefinitions)
            {
                // The definition text is "Name = Type", e.g. ("TIntArray", "array of Integer")
                // gives "TIntArray = array of Integer". The duplicate check compares this whole
                // text, so the same name with a different type is not seen as a duplicate.
                SafeAdd($"{typeAlias.Item1} = {typeAlias.Item2}");
            }
        }

        public override bool IsFullyQualifiedIdentifier(string identifier)
        {
            return FullyQualifiedName.IsFullyQualifiedIdentifier(identifier);
        }
        public override IFullyQualifiedName GetFullyQualified(string fullQualifiedName)
        {
            return new FullyQualifiedName(fullQualifiedName);
        }
        public override IFullyQualifiedName GetFullyQualified(IFullyQualifiedName fullQualifiedName)
        {
            return new FullyQualifiedName(fullQualifiedName);
        }

        protected override string ConstantClassIdentifier(IGenNamespace genNamespace, string ifaceName)
        {
            // With no interface name the identifier is the namespace joined with Constants. With
            // interface name Foo it is the namespace joined with "Foo_" plus Constants.
            return GetNamespaceIdentifier(genNamespace, string.IsNullOrEmpty(ifaceName) ? Constants : GetNamespaceIdentifier(ifaceName, Constants));
        }


        // template method implementation to add used unit to the module
        public override void AddStdUsings(IGenModule genModule)
        {
            // The HashSet merges SupportiveUnits with the standard Delphi units and drops exact
            // duplicates, so each name is imported once.
            var allusings = new HashSet<string>(SupportiveUnits);
            allusings.UnionWith(new[] {"Windows", "SysUtils", "Classes", "Math", "DateUtils"});
            
            foreach (var import in allusings.Select(GenImport.FromString))
            {
                AddUsing(genModule.Namespace, import);
            }
        }


        // adds an explicit import to the specified namespace
        public override void AddUsing(IGenNamespace genNamespace, IGenImport import, bool reduce = true)
        {
            // Adds the import unconditionally; reduce has no effect in this backend.
            genNamespace.Add(import);
        }

        /// <summary>
        /// No-op, because enum imports need no extra units here.
        /// </summary>
        public override void AddEnumUsings<TEnum>(IGenNamespace genNamespace, Enum restrict = null)
        {
        }

        public override string ArrayAccessRValue(string array, int index)
        {
            // For example, ("arr", 2) gives "arr[2]".
            return $"{array}[{index}]";
        }

        private string ArrayAccessRValue(string array, GuidIndex index)
        {
            // The index is written as the GuidIndex member name prefixed with "gi" and cast to
            // Int32. For a member named X this gives "array[<Int32 decl>(giX)]".
            return $"{array}[{Cast(GenTypeMirror.Int32, $"gi{index}")}]";
        }

        public override string Cast(ITypeTuple type, string arg)
        {
            // Produces Delphi cast syntax: the type declaration followed by the argument in
            // parentheses.
            return type.ToDelphiDecl() + arg.Quote("(", ")", true);
        }

        public override IGenClass CreateClass(string id, GenMemberMode memberMode, params ITypeTuple[] baseTypes)
        {
            return new GenClass(id, memberMode, baseTypes);
        }

        private void SetGuidStmt(IList<IGenMultiLine> stmts, GuidIndex guidIndex, string value)
        {
            SetGuidStmt(stmts, guidIndex, new GenAnonBody(value));
        }

        private void SetGuidStmt(IList<IGenMultiLine> stmts, GuidIndex guidIndex, IGenMultiLine value)
        {
            // The statement's position in stmts equals the GuidIndex integer value, so each GUID
            // slot has a fixed place in the list.
            var index = (int) guidIndex;
            var stat = new GenAssignment(ArrayAccessRValue(GuidsLocalVar, guidIndex), value);

            // An existing slot is overwritten. Otherwise the statement is inserted, which requires
            // index not to exceed stmts.Count, so every lower slot must already be filled.
            if (stmts.Count > index)
            {
                stmts[index] = stat;
            }
            else
            {
                stmts.Insert(index, stat);
            }
        }

        public override IGenEnum CreateEnum(IGenNamespace genNamespace, IEnumMirror enumDef)
        {
            // The enum name has its type prefix stripped, then gets "T" and the namespace prefix.
            // The underlying type is Int64.
            return new GenEnum(GetNativeNameOfType(genNamespace, RemoveLeadingTypeChar(enumDef.Name)), GenTypeMirror.Int64);
        }


        #region constants

        // creates class member constants to store the Guids locally (REQUiRED!!!)

        public override IGenAttribute CreateGuidAttribute(Guid guid)
        {
            return new GenGuidAttribute(guid);
        }

        public override void AddConstants(IGenNamespace genNamespace, IGenClass constants, params Guid[] guids)
        {
            var decls = new string[guids.Length];
            var settings = new string[guids.Length];

            for (var i = 0; i < guids.Length; i++)
            {
                // The same GetConstantName result is used by GetGuidConstID, so references match
                // these declarations.
                var constName = guids[i].GetConstantName();

                decls[i] = $"{GenMemberMode.Static.ToDelphiDecl()} var {constName} : {GenTypeMirror.Guid.ToDelphiDecl()}";
                // The "B" format yields the braced GUID text, which is quoted and passed to the
                // GUID helper's FromString at initialization time.
                settings[i] = $"{constants.Identifier}.{constName} := {GuidClassHelper}.FromString{guids[i].ToString("B").Quote("('", "')", true)}";
            }

            constants[GenSectionKind.ClassConstant].Add(new GenAnonBody(decls));

            // Makes sure the implementation section is not empty before initialization code is
            // added.
            AddSectionComment(genNamespace, GenSectionKind.Implementation);

            genNamespace[GenSectionKind.InitializationPost].Add(new GenAnonBody(settings));
        }

        static void AddSectionComment(IGenNamespace genNamespace, GenSectionKind sectionKind)
        {
            // An empty section gets a placeholder comment so the section is still emitted.
            if (!genNamespace[sectionKind].Members.Any())
            {
                genNamespace[sectionKind].Add(new GenAnonBody("// comment inserted just to create the section"));
            }
        }

        #endregion

        // creates attributes that act as marker 
        public override IGenAttribute CreateMarkerAttribute<T>()
        {
            // no marker attributes in Delphi context, not supported
            return null;
        }

        // creates attribute which is assigned to a member method - takes the guid of this method
        public override IGenAttribute CreateMethodAttribute(Guid guid)
        {
            // Method GUIDs use the same attribute type as CreateGuidAttribute.
            return new GenGuidAttribute(guid);
        }



        static string ArrayAccessRValue(string obj, string identifier, bool isProperty = true)
        {
            // With isProperty the key is quoted: ("obj", "Name") gives "obj['Name']". Otherwise it
            // gives "obj[Name]".
            return $"{obj}[{(isProperty ? "'" : "")}{identifier}{(isProperty ? "'" : "")}]";
        }

        static void AssignMethodCall(IGenMethod method, string name, string @object, string call)
        {
            // Appends "name := object.call" to the method body through BodyHelper.
            new BodyHelper(method).Add(new GenAssignment(name, Dot(@object, call)));
        }

        // ReSharper disable once UnusedMember.Local
        public override IGenMultiLine GetGuidConstID(IGenNamespace nameSpace, string ifaceName, Guid guid)
        {
            // Resolves to ConstantClass.ConstantName, matching the static variable declared and
            // assigned by AddConstants.
            return Dot(ConstantClassIdentifier(nameSpace, ifaceName), guid.GetConstantName());
        }

        public override IGenNamespace GetModuleAndNamespace(string nameSpace, string moduleName, out IGenModule genModule)
        {
            // Dots are replaced first, then the prefix is stripped. A name still lacking an
            // underscore is qualified with the namespace, so namespace "Rpc" and module "Client"
            // give "Rpc_Client".
            var checkedModuleName = RemoveLeadingTypeChar(ReplaceNamespaceDots(moduleName));
            if (!checkedModuleName.Contains("_"))
            {
                checkedModuleName = GetNamespaceIdentifier(nameSpace, checkedModuleName);
            }
            // Company name comes from the active settings, and the output directory is the
            // language-specific subfolder of GenerateDirectory.
            var module = new GenModule(checkedModuleName, ProgramState.Settings.GetActive().CompanyName)
            {
                Directory = LanguageSpecificDirectory(GenerateDirectory).FullName
            };
            genModule = module;
            var delphiNamespace = new GenNamespace(nameSpace);
            // The namespace is attached to the module and also returned, so callers get both
            // through the out parameter and the return value.
            module.Namespace = delphiNamespace;
            return delphiNamespace;
        }

        private static string RemoveLeadingTypeChar(string name)
        {
            // Matches "_I" followed by an uppercase letter and captures the rest of the string.
            // Because the capture runs to the end, only the first such occurrence is rewritten:
            // "Rpc_IClient" becomes "Rpc_Client".
            const string idRegex = @"_I(?=[A-Z])(.*)";
            Func<System.Text.RegularExpressions.Match, string> replacer = me => $"_{me.Groups[1]}";

            var cutVersion = new System.Text.RegularExpressions.Regex(idRegex).Replace(name, new System.Text.RegularExpressions.MatchEvaluator(replacer));

            if (name == cutVersion)
            {
                // Only when the regex changed nothing, a leading "T" is dropped if the name is
                // longer than three characters and its second character is uppercase. "TClient"
                // becomes "Client", while "TAB" stays as is.
                return name.Length > 3 && name.StartsWith("T") && char.IsUpper(name[1]) ? name.Substring(1) : name;
            }

            return cutVersion;
        }

        private static string ReplaceNamespaceDots(string moduleName)
        {
            // e.g. in idl: no problem; in .Net: to replace the dots by underscores
            // or else the code won't compile due to field names
            return moduleName.Replace('.', '_');
        }

        public override string GetNameOfComponent(string ifaceName, string component)
        {
            // A leading "I" is dropped under the same length and uppercase test, then the
            // component name and "T" are added, without a namespace prefix. ("IClient", "Server")
            // gives "TClientServer".
            return GetNativeNameOfType(null, (ifaceName.StartsWith("I") && ifaceName.Length > 3 && char.IsUpper(ifaceName, 1) ? ifaceName.Substring(1) : ifaceName) + component);
        }

        // ReSharper disable once UnusedMember.Local
        // get namespace qualified identifier for Delphi
        public override string GetNativeNameOfType(IGenNamespace getNamespace, string typeName)
        {
            var type = $"T{typeName}";
            // A null namespace gives just the "T"-prefixed name; otherwise the namespace overload
            // qualifies it.
            return getNamespace == null ? type : GetNamespaceIdentifier(getNamespace, type);
        }

        public override IEnumerable<Tuple<string, string>> TryGetAlias(ITypeTuple typeTuple)
        {
            // Only array types produce an alias, mapping a method-compatible name to the full
            // Delphi declaration. Other types yield an empty sequence.
            if (typeTuple.Mirrored.IsArrayType)
            {
                yield return Tuple.Create(typeTuple.DelphiMethodCompatibleName(false), typeTuple.ToDelphiDecl());
            }
        }

        // ReSharper disable once MemberCanBePrivate.Local
        public override string GetNamespaceIdentifier(string nameSpace, string simpleName)
        {
            // Delphi doc does not suggest to introduce namespaces. Instead global type application through underscore
            return $"{nameSpace}_{simpleName}";
        }

        public override ITypeTuple GetVoid()
        {
            return GenTypeMirror.Void;
        }

        // Delphi mirroring (native)

        public sealed override ITypeTuple CreateFromNative(string type, IUserDefinedType userDefinedType = null)
        {
            return GenTypeMirror.CreateFromDelphi(type, userDefinedType);
        }

        // CSharp mirroring (.Net)
        public override ITypeTuple CreateFromDotNet(Type type, bool fullName)
        {
            return GenTypeMirror.TryCSharpToDelphi(type, fullName);
        }

        public override IGenMultiLine CreateDelegateDecl(string name, ITypeTuple returnType, params IParameterTuple[] parameters)
        {
            return new GenDelegateDecl(name, returnType, parameters);
        }

        public override IGenMethod CreateInterfaceMethod(string name, ITypeTuple returnType, params IParameterTuple[] parameters)
        {
            return new GenIfaceMethod(name, returnType, GenMemberMode.Virtual, parameters);
        }
        
        public override IParameterTuple[] ReflectParameterInfo(params ParameterInfo[] parameters)
        {
            // Results are stored by ParameterInfo.Position, so the array follows declaration order
            // whatever order parameters arrives in.
            var decls = new IParameterTuple[parameters.Length];

            foreach (var parameter in parameters)
            {
                // Full names are requested. The pass-mode check below may change the identifier on
                // the returned type.
                ITypeTuple type = CreateFromDotNet(parameter.ParameterType, true);
                var mode = GetPassModeAndFixupIdentifier(type);
                decls[parameter.Position] = new ParameterTuple(type, parameter.Name, mode);
            }

            return decls;
        }

        /// <summary>
        /// Checks the type for an ampersand which marks an out parameter.
        /// The ampersand is removed from the type name.
        /// </summary>
        /// <param name="ptype">Type of the parameter.</param>
        /// <returns>The found mode or else GenPassMode.Default</returns>
        private static GenPassMode GetPassModeAndFixupIdentifier(ITypeTuple ptype)
        {
            // Mutates the passed type: every "&" is removed from its identifier, and any type that
            // had one is marked Out. There is no separate mode for ref.
            GenPassMode mode = GenPassMode.Default;
            var cleanType = ptype.Mirrored.Identifier;
            if (cleanType.Contains("&"))
            {
                ptype.Mirrored.Identifier = cleanType.Replace("&", "");
                mode = GenPassMode.Out;
            }
            return mode;
        }

        protected override IGenIface CreateInterfaceImpl(string ifaceName, bool @public, params ITypeTuple[] baseTypes)
        {
            return new GenIface(ifaceName, @public, baseTypes);
        }
    }
}
