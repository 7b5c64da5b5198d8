/*
 * Abstract base for one target-language backend of the RPC interface generator. It holds the
 * language it was built for and offers static helpers that turn strings into code fragments for
 * method calls, operators and member access. It also declares the abstract operations a concrete
 * backend supplies, such as classes, interfaces, events, packers, unpackers, constants and usings.
 * A few concrete members build on those operations: GetOrAddConstantClass uses
 * ConstantClassIdentifier and CreateClass, IsInterfaceName uses the fully-qualified-name parsing,
 * and CreateInterface wraps CreateInterfaceImpl. TypeResolver and GenerateDirectory are settable
 * state that callers assign.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.BusinessHelper;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Interop.RPC.Shared;

using CToken = SYDENOR.Code.Generator.Base.GenerateSupport.CodeEx;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend {
    [MeansImplicitUse]
    public abstract partial class BackendBase : IBackend, IExtensibleEnum<Language> {
        /// <summary>
        /// Identifier fragments visible to the rest of the assembly for building names in generated
        /// code.
        /// </summary>
        internal const string FirePrefix = "Fire";
        internal const string CopyField = "copy";
        internal const string EventHandlerPrefix = "On";

        internal const string GuidsLocalVar = "__guids";
        internal const string ParametersName = "parameters";

        internal const string Constants = "Constants";

      
        /// <summary>
        /// The language is fixed for the backend's lifetime; SourceExtension and
        /// LanguageSpecificDirectory both derive from it.
        /// </summary>
        protected BackendBase(Language language) { _language = language; }
        
        private readonly Language _language;

        public Language InitializedFrom {
            get { return this._language; }
        }

        /// <summary>
        /// Formats with string.Format, so placeholders that don't match args throw FormatException
        /// during generation; Emit("{0}.{1}", "a", "b") yields a fragment holding "a.b".
        /// </summary>
        [NotNull, StringFormatMethod("format")]
        protected static IGenMultiLine Emit(string format, params object[] args) {
            return new GenAnonBody(string.Format(format, args));
        }


        /// <summary>
        /// Joins each argument's text with "." via string.Join; Dot("this", "copy") yields
        /// "this.copy".
        /// </summary>
        protected static IGenMultiLine Dot(params object[] args) {
            return new GenAnonBody(string.Join(".", args));
        }

        /// <summary>
        /// Renders each operand with ToString and puts op, as produced by Quote, between
        /// neighbours; a single operand comes out unchanged and no operands give empty text.
        /// </summary>
        protected static IGenMultiLine Op(string op, params IGenMultiLine[] operants) {

            return new GenAnonBody(
                operants.Select(pOperant => pOperant.ToString())
                .Join(op.Quote(" ", " ", true))
                );
        }

        /// <summary>
        /// Turns the method-name fragment into its code text first, so every Call overload ends up
        /// in the string-based builder below.
        /// </summary>
        protected static IGenMultiLine Call(IGenMultiLine methodName, params object[] parameters) {
            return Call(methodName.ToCode(), parameters);
        }

        /// <summary>
        /// The whole parameters fragment becomes one argument string rather than being split into
        /// separate arguments.
        /// </summary>
        protected static IGenMultiLine Call(string methodName, IGenMultiLine parameters) {
            return Call(methodName, parameters.ToString());
        }

        /// <summary>
        /// Flattens nested parameter collections with CastToIteratorDeep. Items that pass IsCode
        /// are wrapped in a ParameterTuple holding their code text, so the final overload can print
        /// them by name. No prepended parameters are passed.
        /// </summary>
        protected static IGenMultiLine Call(string methodName, params object[] parameters) {
            return Call(
                methodName,
                null,
                ((IEnumerable) parameters).CastToIteratorDeep<IParameterTuple>(
                    pParam => pParam.IsCode(),
                    pParam => new ParameterTuple(null, pParam.ToCode(), GenPassMode.Default, null, null)
                    )
                );
        }

        /// <summary>
        /// Builds the call text as methodName, an opening parenthesis, the prepended arguments, the
        /// Name of each event parameter and a closing parenthesis. Only names are emitted, never
        /// types. Either list may be null and is then skipped.
        /// </summary>
        protected static IGenMultiLine Call(string methodName, IEnumerable<string> prependParameters, IEnumerable<IParameterTuple> eventParameters) {
            string result = methodName + "(";

            if (prependParameters != null) {
                // The trailing ", " is added only when the prepended arguments produced text, so
                // an empty prefix leaves no stray comma before the event parameters.
                result += string.Join(", ", prependParameters).AddStringIfNotEmpty(", ");
            }

            result = result.AddSpaceIfNotEmpty();

            if (eventParameters != null) {
                result += (string.Join(", ", eventParameters.Select(pEvent => pEvent.Name)));
            }
            result += ")";

            return new GenAnonBody(result);
        }



        /// <summary>
        /// Derived from the language on each read, not stored.
        /// </summary>
        public string SourceExtension {
            get { return this.InitializedFrom.GetDefaultExtension(); }
        }

        public string GetNamespaceIdentifier(IGenNamespace nameSpace, string simpleName) {
            return GetNamespaceIdentifier(nameSpace.NamespaceName, simpleName);
        }

        /// <summary>
        /// Pairs the index with the constant-identifier fragment from GetGuidConstID. Pairs of this
        /// type are what CreateComponentSupport and CreateCallingStub take as guidInitializers.
        /// </summary>
        public virtual KeyValuePair<GuidIndex, IGenMultiLine> CeateGuidConst(GuidIndex guidIndex, IGenNamespace nameSpace, string ifaceName, Guid guid) {
            return new KeyValuePair<GuidIndex, IGenMultiLine>(guidIndex, GetGuidConstID(nameSpace, ifaceName, guid));
        }
        
        /// <summary>
        /// Strips any namespace, then applies the naming convention: starts with "I", longer than
        /// two characters, and second character uppercase. For example, "IFoo" gives true, "Item"
        /// gives false because 't' is lowercase, and "IA" gives false because its length is only 2.
        /// </summary>
        public bool IsInterfaceName(string identifier) {
            var typeName = GetTypeNameOfFullyQualified(identifier);
            return typeName.StartsWith("I") && (typeName.Length > 2) && char.IsUpper(typeName[1]);
        }
        
        /// <summary>
        /// Identifiers that the backend does not see as fully qualified are returned as they are
        /// and treated as bare type names.
        /// </summary>
        private string GetTypeNameOfFullyQualified(string identifier) {           
            if (!IsFullyQualifiedIdentifier(identifier))
                return identifier;

            return GetFullyQualified(identifier).TypeName;
        }

        public ITypeResolver TypeResolver { get; set; }

        public VariantDirectory<Language> GenerateDirectory { get; set; }

        public virtual string GetNameOfReturnValue() {
            return "returnValue";
        }

        public abstract bool IsCachable { get; }

        /// <summary>
        /// Reuses a class already in the namespace under the backend's constant-class identifier,
        /// and otherwise creates a static one and adds it. The cast assumes Add hands back the
        /// class it was given. Partial is set on found and new classes alike.
        /// </summary>
        public IGenClass GetOrAddConstantClass(IGenNamespace genNamespace, string ifaceName) {
            IGenClass constantClass;
            if (!TryConstantClass(genNamespace, ifaceName, out constantClass)) {
                constantClass = (IGenClass)genNamespace.Add(CreateClass(ConstantClassIdentifier(genNamespace, ifaceName), GenMemberMode.Static));
            }
            constantClass.Partial = true;
            return constantClass;
        }

        protected abstract string ConstantClassIdentifier(IGenNamespace genNamespace, string ifaceName);

        public bool TryConstantClass(IGenNamespace genNamespace, string ifaceName, out IGenClass constantClass) {
            // Looks up the namespace entries under that identifier and takes the first one as
            // IGenClass. Cast throws InvalidCastException if an entry is not an IGenClass, and an
            // empty match leaves constantClass null and returns false.
            constantClass = genNamespace[ConstantClassIdentifier(genNamespace, ifaceName)].Cast<IGenClass>().FirstOrDefault();
            return constantClass != null;
        }

        public abstract void AddStdUsings(IGenModule genModule);

        public abstract void AddEnumUsings<TEnum>(IGenNamespace genNamespace, Enum restrict = null);

        public abstract IGenEnumConstant CreateEnumConstant(Tuple<string, long?> member);

        public abstract IPropertyTuple CreateProperty(Tuple<string, ITypeTuple> typeInformation, GenMemberMode mode = GenMemberMode.Default, bool autoGenerate = true);

        public abstract void AddUsing(IGenNamespace nameSpace, string genImport, bool reduce = true);

        public abstract void AddUsing(IGenNamespace genNamespace, IGenImport genImport, bool reduce = true);

        public abstract void AddConstants(IGenClass constantClass, IEnumerable<Tuple<string, object>> constantDefs);
       
        public abstract void AddAliases(IGenModule genModule, bool prepend, IEnumerable<Tuple<string, string>> typeAliasDefinitions);
        public abstract void AddAliases(IGenNamespace genNamespace, bool prepend, IEnumerable<Tuple<string, string>> typeAliasDefinitions);

        public abstract string ArrayAccessRValue(string array, int index);

        /// <summary>
        /// Renders the fragment to text, lets the abstract string overload produce the
        /// language-specific cast, and wraps the result again as a fragment.
        /// </summary>
        protected IGenMultiLine Cast(ITypeTuple type, IGenMultiLine arg) {
            return new GenAnonBody(Cast(type, arg.ToString()));
        }

        public abstract string Cast(ITypeTuple type, string arg);

        /// <summary>
        /// Normalises the parsed name through GetFullyQualified, then returns the type name and
        /// passes the namespace out separately.
        /// </summary>
        public string GetNameOfIfaceAndNamespace(IFullyQualifiedName parser, out string @namespace) {
            var fqn = GetFullyQualified(parser);
            @namespace = fqn.Namespace;
            return fqn.TypeName;
        }

        public abstract bool IsFullyQualifiedIdentifier(string identifier);

        public abstract IFullyQualifiedName GetFullyQualified(string fullQualifiedName);

        public abstract IFullyQualifiedName GetFullyQualified(IFullyQualifiedName fullQualifiedName);

        public abstract string GetNativeNameOfType(IGenNamespace getNamespace, string typeName);

        public abstract IEnumerable<Tuple<string, string>> TryGetAlias(ITypeTuple typeTuple);

        public abstract void CreateComponentSupport(IGenNamespace genNamespace, string ifaceName, IGenClass genClass, IEnumerable<Guid> methodGuids, params KeyValuePair<GuidIndex, IGenMultiLine>[] guidInitializers);

        public abstract IGenEnum CreateEnum(IGenNamespace genNamespace, IEnumMirror enumDef);
        public abstract IGenClass CreateProxyClass(string name);
        public abstract IGenClass CreateCompontentClass(string ifaceName, string clsName, RPCExportTarget target, IGenNamespace genNamespace);
        public abstract void CreateEvent(IGenClass genClass, IDeclaration decl, params IParameterTuple[] paramArray);
        public abstract void CreateEvent(IGenNamespaceElement<IGenMultiLine> container, string name, ITypeTuple delegateType, bool isPublic, IGenAttribute attribute, params IParameterTuple[] parameters);

        public abstract void CreateCallingStub(IGenClass sender, IDeclaration declaration, int maxNumberOfArrayDimensions, IEnumerable<KeyValuePair<GuidIndex, IGenMultiLine>> guidInitializers);

        public abstract IGenClass CreateClass(string id, GenMemberMode memberMode, params ITypeTuple[] baseTypes);

        /// <summary>
        /// The concrete backend builds the interface, and Apply then ties it to genNamespace before
        /// it is returned.
        /// </summary>
        public IGenIface CreateInterface(IGenNamespace genNamespace, string ifaceName, bool @public = true, params ITypeTuple[] baseTypes) {
            return Apply(genNamespace, CreateInterfaceImpl(ifaceName, @public, baseTypes));
        }

        protected abstract IGenIface CreateInterfaceImpl(string ifaceName, bool @public, params ITypeTuple[] baseTypes);
        public abstract IGenAttribute CreateGuidAttribute(Guid guid);
        public abstract IGenAttribute CreateMarkerAttribute<T>();
        public abstract IGenAttribute CreateMethodAttribute(Guid guid);

        public abstract void CreateUnpackerBody(IDeclaration decl, ITypeTuple retType, IGenMethod unpacker, params IParameterTuple[] unpackerParams);

        public abstract IGenMethod CreateUnpackerMethod(IDeclaration decl, string handlerName, int maxNumberOfArrayDimensions, params IParameterTuple[] unpackerParams);

        public abstract IGenMethod CreateUnpackerMethod(ITypeTuple unpackerType, int maxNumberOfArrayDimensions, IEnumerable<IGenProperty> genProperties);

        public abstract IGenMethod CreatePackerMethod(ITypeTuple packerType, int maxNumberOfArrayDimensions, IEnumerable<IGenProperty> genProperties);

        public abstract void AddConstants(IGenNamespace genNamespace, IGenClass constants, params Guid[] guids);
       
        public abstract IGenMultiLine GetGuidConstID(IGenNamespace nameSpace, string ifaceName, Guid guid);

        public abstract void CreatePackage(IEnumerable<UnitDesciptor> unitsToImport, IGenModule iface, params IGenModule[] additionalModules);
        
        public abstract IGenNamespace GetModuleAndNamespace(string nameSpace, string moduleName, out IGenModule genModule);

        public abstract string GetNameOfComponent(string ifaceName, string component);

        public abstract string GetNamespaceIdentifier(string nameSpace, string simpleName);

        public abstract ITypeTuple GetVoid();

        public abstract ITypeTuple CreateFromNative(string type, IUserDefinedType userDefinedType = null);

        public abstract ITypeTuple CreateFromDotNet(Type type, bool fullName);

        public abstract IGenMultiLine CreateDelegateDecl(string name, ITypeTuple returnType, params IParameterTuple[] parameterTuples);

        public abstract IGenMethod CreateInterfaceMethod(string name, ITypeTuple returnType, params IParameterTuple[] parameters);

        public abstract IParameterTuple[] ReflectParameterInfo(params ParameterInfo[] parameters);

        /// <summary>
        /// Picks the subdirectory for this backend's language out of the per-language directory
        /// set.
        /// </summary>
        protected DirectoryInfo LanguageSpecificDirectory(VariantDirectory<Language> genDir) {
            return genDir[this.InitializedFrom];
        }

    }
}
