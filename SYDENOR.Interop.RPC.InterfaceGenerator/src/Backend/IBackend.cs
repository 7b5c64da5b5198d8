/*
 * Declares what a target-language backend gives the generators. It covers naming rules and type
 * mapping between native names, .NET types and generated type tuples. It also provides factories
 * for modules, namespaces, classes, interfaces, enums, events, attributes, constants, aliases and
 * packages, along with packer, unpacker and calling-stub methods. It extends
 * IExtensibleEnum<Language>, which ties each implementation to a Language value. TypeResolver and
 * GenerateDirectory are its only settable properties, so callers assign them on the backend.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.EnumHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Interop.RPC.Shared;
using SYDENOR.Code.Extension.BusinessHelper;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend
{
    public interface IBackend : IExtensibleEnum<Language>
    {
        IGenClass GetOrAddConstantClass(IGenNamespace genNamespace, string ifaceName);

        /// <summary>
        /// Try-pattern counterpart of GetOrAddConstantClass: the Boolean result tells whether
        /// constantClass was obtained.
        /// </summary>
        bool TryConstantClass(IGenNamespace genNamespace, string ifaceName,  out IGenClass constantClass);

        void AddStdUsings(IGenModule genModule);

        /// <summary>
        /// restrict is optional and is null by default.
        /// </summary>
        void AddEnumUsings<TEnum>(IGenNamespace genNamespace, Enum restrict = null);

        String ArrayAccessRValue(String array, int index);

        String Cast(ITypeTuple type, String arg);

        /// <summary>
        /// guidInitializers has the element type that CeateGuidConst returns, so results of that
        /// call can be passed straight in.
        /// </summary>
        void CreateComponentSupport(IGenNamespace nameSpace, string ifaceName, IGenClass genClass,
                                           IEnumerable<Guid> methodGuids, 
                                           params KeyValuePair<GuidIndex, IGenMultiLine>[] guidInitializers);

        /// <summary>
        /// Both AddUsing overloads default reduce to true. This one takes the import as text, and
        /// the next takes it as an IGenImport.
        /// </summary>
        void AddUsing(IGenNamespace nameSpace, String genImport, Boolean reduce = true);

        void AddUsing(IGenNamespace genNamespace, IGenImport genImport, Boolean reduce = true);

        IGenEnum CreateEnum(IGenNamespace genNamespace, IEnumMirror enumDef);

        IGenClass CreateCompontentClass(string ifaceName, String clsName,
                                       RPCExportTarget target, IGenNamespace genNamespace);

        void CreateEvent(IGenClass genClass, IDeclaration decl,
                                params IParameterTuple[] paramArray);

        void CreateEvent(IGenNamespaceElement<IGenMultiLine> container, String name, ITypeTuple delegateType, bool isPublic, IGenAttribute attribute,
                                params IParameterTuple[] parameters);

        /// <summary>
        /// maxNumberOfArrayDimensions is also taken by CreateUnpackerMethod and CreatePackerMethod.
        /// guidInitializers again matches the pairs CeateGuidConst returns.
        /// </summary>
        void CreateCallingStub(IGenClass sender,
                       IDeclaration declaration, Int32 maxNumberOfArrayDimensions,
                       IEnumerable<KeyValuePair<GuidIndex, IGenMultiLine>> guidInitializers);

        IGenClass CreateClass(String id, GenMemberMode memberMode, params ITypeTuple[] baseTypes);

        IGenAttribute CreateGuidAttribute(Guid guid);

        IGenAttribute CreateMarkerAttribute<T>();

        IGenAttribute CreateMethodAttribute(Guid guid);

        /// <summary>
        /// Works on an IGenMethod supplied by the caller, such as one made by CreateUnpackerMethod,
        /// and returns nothing.
        /// </summary>
        void CreateUnpackerBody(IDeclaration decl, ITypeTuple retType, IGenMethod unpacker,
                                       params IParameterTuple[] unpackerParams);

        IGenMethod CreateUnpackerMethod(IDeclaration decl, String handlerName, Int32 maxNumberOfArrayDimensions, params IParameterTuple[] unpackerParams);

        /// <summary>
        /// This unpacker overload and CreatePackerMethod share one shape: a type tuple, a dimension
        /// limit and the properties to handle.
        /// </summary>
        IGenMethod CreateUnpackerMethod(ITypeTuple unpackerType, int maxNumberOfArrayDimensions, IEnumerable<IGenProperty> genProperties);

        IGenMethod CreatePackerMethod(ITypeTuple packerType, int maxNumberOfArrayDimensions, IEnumerable<IGenProperty> genProperties);

        IGenMultiLine GetGuidConstID(IGenNamespace nameSpace, String ifaceName, Guid guid);

        IGenNamespace GetModuleAndNamespace(String nameSpace, String moduleName, out IGenModule genModule);

        String GetNameOfReturnValue();

        String GetNameOfComponent(String ifaceName, String component);

        /// <summary>
        /// Returns the interface name and hands the namespace back through the out parameter.
        /// </summary>
        String GetNameOfIfaceAndNamespace(IFullyQualifiedName name, out String @namespace);

        string GetNamespaceIdentifier(IGenNamespace nameSpace, String simpleName);

        String GetNamespaceIdentifier(String nameSpace, String simpleName);

        ITypeTuple GetVoid();

        /// <summary>
        /// userDefinedType is optional and is null by default.
        /// </summary>
        ITypeTuple CreateFromNative(String type, IUserDefinedType userDefinedType = null);

        ITypeTuple CreateFromDotNet(Type type, bool fullName);

        IGenMultiLine CreateDelegateDecl(String name, ITypeTuple returnType, params IParameterTuple[] parameters);

        IGenMethod CreateInterfaceMethod(String name, ITypeTuple returnType, params IParameterTuple[] parameters);

        /// <summary>
        /// Turns reflected parameters into the IParameterTuple values that CreateDelegateDecl,
        /// CreateInterfaceMethod and CreateEvent take.
        /// </summary>
        IParameterTuple[] ReflectParameterInfo(params ParameterInfo[] parameters);

        IGenIface CreateInterface(IGenNamespace genNamespace, String ifaceName, bool @public = true, params ITypeTuple[] baseTypes);

        void AddConstants(IGenNamespace genNamespace, IGenClass constants, params Guid[] guids);

        /// <summary>
        /// constantDefs has the same Tuple&lt;string, object&gt; shape as IParser.Constants.
        /// Likewise, both AddAliases overloads take the Tuple&lt;string, string&gt; shape of
        /// IParser.Aliases and of TryGetAlias.
        /// </summary>
        void AddConstants(IGenClass constantClass, IEnumerable<Tuple<string, object>> constantDefs);

        void AddAliases(IGenModule genModule, Boolean prepend, IEnumerable<Tuple<string, string>> typeAliasDefinitions);

        void AddAliases(IGenNamespace genNamespace, Boolean prepend, IEnumerable<Tuple<string, string>> typeAliasDefinitions);

        void CreatePackage(IEnumerable<UnitDesciptor> unitsToImport, IGenModule iface, params IGenModule[] additionalModules);

        KeyValuePair<GuidIndex, IGenMultiLine> CeateGuidConst(GuidIndex guidIndex, IGenNamespace nameSpace, String ifaceName, Guid guid);

        /// <summary>
        /// The second item is a nullable Int64, so a member may arrive without a value.
        /// </summary>
        IGenEnumConstant CreateEnumConstant(Tuple<String, Int64?> member);

        /// <summary>
        /// With the defaults, this builds an instance member with autoGenerate on.
        /// </summary>
        IPropertyTuple CreateProperty(Tuple<string, ITypeTuple> typeInformation, GenMemberMode mode = GenMemberMode.InstanceMember, bool autoGenerate = true);

        Boolean IsFullyQualifiedIdentifier(string identifier);

        Boolean IsInterfaceName(string identifier);

        String SourceExtension { get; }

        IFullyQualifiedName GetFullyQualified(string fullQualifiedName);
        IFullyQualifiedName GetFullyQualified(IFullyQualifiedName fullQualifiedName);

        /// <summary>
        /// IParser extends ITypeResolver, so a parser can be assigned here.
        /// </summary>
        ITypeResolver TypeResolver { get; set; }

        String GetNativeNameOfType(IGenNamespace getNamespace, String typeName);

        IEnumerable<Tuple<String, String>> TryGetAlias(ITypeTuple typeTuple);

        IGenClass CreateProxyClass(String name);

        /// <summary>
        /// Has the same VariantDirectory&lt;Language&gt; type as the directory passed to
        /// IConverter.ConvertFiles.
        /// </summary>
        VariantDirectory<Language> GenerateDirectory { get; set; }
    }
}
