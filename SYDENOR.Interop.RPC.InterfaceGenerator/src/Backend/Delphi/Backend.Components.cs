/*
 * Generates the Delphi side of the RPC interfaces as statement text: component classes that
 * register listeners for their method guids, calling stubs that pack parameters into a superobject
 * array and send them with rmCall, unpackers that read them back, fire the event handler and
 * answer with rmResult, and ToJSON/FromJSON functions for records. Shared naming ties these
 * together: an unpacker is named after the guid AddListener names, and a class event's field is
 * FieldPrefix + EventHandlerPrefix + name. CreateUnpackerMethod must run before CreateUnpackerBody
 * for the same unpacker, as it stores the handler name the body reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.Records;
using SYDENOR.Code.Generator.Delphi;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    // The generated units rest on the Delphi runtime units named in SupportiveUnits:
    //   superobject          - JSON (ISuperObject, TSuperArray, SO, SA, ToJson/FromJson of TObject)
    //   GuidClassEx          - TGuidEx (FromString, NewGuid, Empty), ArrayofTGUID and TGuidIndex (gi<GuidIndex member>)
    //   RPCComponentSupport  - TRPCComponentSupport (a TComponent: InstanceID, AddListener, RemoveListener,
    //                          RegisterInstance, DeregisterInstance, SendRPC(rmCall|rmResult, ...), virtual
    //                          RegisterMethods/UnregisterMethods)
    public partial class Backend
    {
        private static readonly IEnumerable<string> SupportiveUnits = new[] { "superobject", "GuidClassEx", "RPCComponentSupport" };

        // declared in GuidClassEx: the guid array every unpacker and calling stub passes on
        private static readonly string GuidArray = "ArrayofTGUID = array of TGUID";

        /// <summary>
        /// Written in front of NewGuid and Empty when the guid array is filled.
        /// </summary>
        private static readonly string GuidClassHelper = "TGuidEx";

        /// <summary>
        /// Generated component classes derive from this runtime class and override its
        /// RegisterMethods and UnregisterMethods.
        /// </summary>
        private const string ComponentBaseClass = "TRPCComponentSupport";
        /// <summary>
        /// Base class of the generated proxy classes.
        /// </summary>
        private const string ProxyBaseClass = "TPersistent";
        /// <summary>
        /// A record type R gets the packer RToJSON and the unpacker RFromJSON, built from its
        /// element type name.
        /// </summary>
        private const string ToJsonSuffix = "ToJSON";
        private const string FromJsonSuffix = "FromJSON";
        private const string JsonParameter = "json";
        private const string ValueParameter = "value";
        /// <summary>
        /// Local of an unpacker that holds the JSON array answering the call.
        /// </summary>
        private const string ResultVariable = "__result";
        /// <summary>
        /// Loop variables get their nesting level appended: i0 for the outermost loop, i1 inside
        /// it, and so on.
        /// </summary>
        private const string LoopVariable = "i";
        /// <summary>
        /// Prefix of generated fields, both event backing fields and the fields of proxy classes,
        /// so "Name" is stored as "FName".
        /// </summary>
        private const string FieldPrefix = "F";

        // the event each unpacker fires, by unpacker
        private readonly Dictionary<IGenMethod, string> _unpackerHandlers = new Dictionary<IGenMethod, string>();

        public Backend(Language language)
            : base(language)
        {
        }

        private static string GuidArrayType
        {
            // The type name before " =" in the declaration, here "ArrayofTGUID".
            get { return GuidArray.Substring(0, GuidArray.IndexOf(" =", StringComparison.Ordinal)); }
        }

        private static ITypeTuple SuperObjectType
        {
            // Builds a new tuple on each read.
            get { return GenTypeMirror.SuperObjectIface.ToTypeTuple(); }
        }

        #region components

        /// <summary>
        /// Binds the class to the namespace but does not add it there; CreateComponentSupport adds
        /// it once its methods are in place.
        /// </summary>
        public override IGenClass CreateCompontentClass(string ifaceName, string clsName, RPCExportTarget target, IGenNamespace genNamespace)
        {
            // the component uses the interface unit for the delegates, the constants and the guids
            AddUsing(genNamespace, RemoveLeadingTypeChar(GetNamespaceIdentifier(genNamespace, ifaceName)));

            return Apply(genNamespace, CreateClass(clsName, GenMemberMode.Public, CreateFromNative(ComponentBaseClass)));
        }

        public override void CreateComponentSupport(IGenNamespace genNamespace, string ifaceName, IGenClass genClass, IEnumerable<Guid> methodGuids, params KeyValuePair<GuidIndex, IGenMultiLine>[] guidInitializers)
        {
            // Listed once, as both generated methods read the guids.
            var guids = methodGuids.ToList();

            var register = new GenSimpleMethod("RegisterMethods", GetVoid(), GenMemberMode.Public | GenMemberMode.Override);
            register.Add(new GenAnonBody($"{GuidsLocalVar} : {GuidArrayType}"));
            // RegisterMethods fills the guid array, adds one listener per method guid naming the
            // unpacker made for that guid, then registers the instance with the array.
            new BodyHelper(register)
                .Add(GuidStatements(guidInitializers))
                .Add(guids.Select(guid => Emit("AddListener({0}, {1})", GetGuidConstID(genNamespace, ifaceName, guid), guid.GetUnpackerName())))
                .Add(Emit("RegisterInstance({0})", GuidsLocalVar));

            var unregister = new GenSimpleMethod("UnregisterMethods", GetVoid(), GenMemberMode.Public | GenMemberMode.Override);
            // UnregisterMethods removes the same listeners and then deregisters the instance.
            new BodyHelper(unregister)
                .Add(guids.Select(guid => Emit("RemoveListener({0})", GetGuidConstID(genNamespace, ifaceName, guid))))
                .Add(Emit("DeregisterInstance"));

            genClass.Add(register);
            genClass.Add(unregister);
            // Added last, so the namespace receives the finished class.
            genNamespace.Add(genClass);
        }

        public override IGenClass CreateProxyClass(string name)
        {
            // Neither bound to a namespace nor added to one here.
            return CreateClass(name, GenMemberMode.Public, CreateFromNative(ProxyBaseClass));
        }

        #endregion

        #region events

        public override void CreateEvent(IGenClass genClass, IDeclaration decl, params IParameterTuple[] paramArray)
        {
            // the handler type (declared in the interface unit) carries the parameters
            CreateEvent(genClass, decl.OverloadedName, CreateFromNative(decl.OverloadedHandlerName), true, CreateMethodAttribute(decl.Guid), paramArray);
        }

        /// <summary>
        /// With event name E (EventHandlerPrefix + name), a class gets the field "F" + E for
        /// reading and writing, an interface the methods "Get" + E and "Set" + E; either way a
        /// property E is added, published when isPublic and private otherwise, carrying the
        /// attribute when one is given.
        /// </summary>
        public override void CreateEvent(IGenNamespaceElement<IGenMultiLine> container, string name, ITypeTuple delegateType, bool isPublic, IGenAttribute attribute, params IParameterTuple[] parameters)
        {
            var eventName = EventHandlerPrefix + name;
            string reader, writer;

            var genClass = container as IGenClass;
            if (genClass != null)
            {
                reader = writer = FieldPrefix + eventName;
                genClass.AddFieldDecl(reader, delegateType);
            }
            else
            {
                // an interface holds no fields: its event is read and written through methods
                reader = "Get" + eventName;
                writer = "Set" + eventName;
                container.Add(new GenIfaceMethod(reader, delegateType, GenMemberMode.Public, new IParameterTuple[0]));
                container.Add(new GenIfaceMethod(writer, GetVoid(), GenMemberMode.Public, new IParameterTuple[] { new ParameterTuple(delegateType, ValueParameter) }));
            }

            var property = new GenProperty(eventName, delegateType, isPublic ? GenMemberMode.Published : GenMemberMode.Private,
                new GenPropertyGetterOrSetter(GenPropertyKind.Get, new ParameterTuple(delegateType, reader)),
                new GenPropertyGetterOrSetter(GenPropertyKind.Set, new ParameterTuple(delegateType, writer)))
            {
                Parameters = null
            };
            property.Attributes.AddIfNotNull(attribute);
            container.Add(property);
        }

        #endregion

        #region calling stubs and unpackers

        /// <summary>
        /// The stub Fire + name takes the declaration's parameters, fills the guid array, packs
        /// parameter i into the parameters array at index i and sends everything with rmCall under
        /// the overloaded name. Example: for parameters (a, b), a goes to key 0 and b to key 1, the
        /// same indexes the unpacker reads them from.
        /// </summary>
        public override void CreateCallingStub(IGenClass sender, IDeclaration declaration, int maxNumberOfArrayDimensions, IEnumerable<KeyValuePair<GuidIndex, IGenMultiLine>> guidInitializers)
        {
            var parameters = declaration.Parameters.ToArray();
            var stub = new GenSimpleMethod(FirePrefix + declaration.OverloadedName, GetVoid(), GenMemberMode.Public, parameters);
            stub.Add(new GenAnonBody($"{GuidsLocalVar} : {GuidArrayType}", $"{ParametersName} : {SuperObjectType.ToDelphiDecl()}"));
            // Declares as many loop variables as the deepest array parameter has dimensions.
            DeclareLoopVariables(stub, parameters);

            var body = new BodyHelper(stub)
                .Add(GuidStatements(guidInitializers))
                .Add(Emit("{0} := SA([])", ParametersName));
            for (var i = 0; i < parameters.Length; i++)
            {
                body.Add(Emit(PackStatement(parameters[i].Type, parameters[i].Name, ParametersName + ".AsArray", i.ToString())));
            }
            body.Add(Emit("SendRPC(rmCall, '{0}', {1}, {2})", declaration.OverloadedName, GuidsLocalVar, ParametersName));

            sender.Add(stub);
        }

        public override IGenMethod CreateUnpackerMethod(IDeclaration decl, string handlerName, int maxNumberOfArrayDimensions, params IParameterTuple[] unpackerParams)
        {
            // Named from the declaration's guid, the same name RegisterMethods passes to
            // AddListener; the handler name is kept for CreateUnpackerBody.
            var unpacker = new GenSimpleMethod(decl.Guid.GetUnpackerName(), GetVoid(), GenMemberMode.Public, unpackerParams);
            _unpackerHandlers[unpacker] = handlerName;
            return unpacker;
        }

        public override void CreateUnpackerBody(IDeclaration decl, ITypeTuple retType, IGenMethod unpacker, params IParameterTuple[] unpackerParams)
        {
            // The unpacker's first parameter carries the guid array and the second the received
            // JSON; both must exist.
            var guids = unpacker.Parameters[0].Name;
            var received = unpacker.Parameters[1].Name;
            // Null and void typed parameters are left out, so the indexes count only real values.
            var values = unpackerParams.Where(parameter => parameter != null && !GetVoid().Equals(parameter.Type)).ToArray();
            // The field CreateEvent declares for a class event of this handler name.
            var handler = FieldPrefix + EventHandlerPrefix + _unpackerHandlers[unpacker];
            var call = $"{handler}({string.Join(", ", new[] { guids }.Concat(values.Select(value => value.Name)))})";
            var hasResult = retType != null && !GetVoid().Equals(retType);

            foreach (var value in values)
            {
                unpacker.Add(new GenAnonBody($"{value.Name} : {value.Type.DelphiMethodCompatibleName()}"));
            }
            DeclareLoopVariables(unpacker, values);

            // Without an assigned handler the unpacker exits before unpacking anything, so no
            // answer is sent.
            var body = new BodyHelper(unpacker).Add(Emit("if not Assigned({0}) then Exit", handler));
            for (var i = 0; i < values.Length; i++)
            {
                // Value i is read from index i of the received data, matching where the calling
                // stub packed it.
                body.Add(Emit(UnpackStatement(values[i].Type, values[i].Name, received, i.ToString())));
            }

            if (!hasResult)
            {
                body.Add(Emit(call));
                return;
            }

            // the receiver answers with the handler's result
            var returnValue = GetNameOfReturnValue();
            unpacker.Add(new GenAnonBody($"{returnValue} : {retType.DelphiMethodCompatibleName()}", $"{ResultVariable} : {SuperObjectType.ToDelphiDecl()}"));
            // Loop variables are declared again with the return type included;
            // DeclareLoopVariables skips those already there.
            DeclareLoopVariables(unpacker, values.Concat(new[] { new ParameterTuple(retType, returnValue) }));
            // The handler's result is packed at index 0 and sent with rmResult together with the
            // guid array that came in.
            body.Add(Emit("{0} := {1}", returnValue, call))
                .Add(Emit("{0} := SA([])", ResultVariable))
                .Add(Emit(PackStatement(retType, returnValue, ResultVariable + ".AsArray", "0")))
                .Add(Emit("SendRPC(rmResult, '{0}', {1}, {2})", decl.OverloadedName, guids, ResultVariable));
        }

        #endregion

        #region record serialization

        public override IGenMethod CreatePackerMethod(ITypeTuple packerType, int maxNumberOfArrayDimensions, IEnumerable<IGenProperty> genProperties)
        {
            // A static function taking the value and returning a new superobject with one key per
            // property, named after the property.
            var packer = new GenSimpleMethod(ElementTypeName(packerType) + ToJsonSuffix, SuperObjectType, GenMemberMode.Static, new ParameterTuple(packerType, ValueParameter));
            DeclareLoopVariables(packer, maxNumberOfArrayDimensions);
            // The second call adds only missing variables, so the method ends with the larger of
            // the declared maximum dimensions and what inner records packed in place need.
            DeclareLoopVariables(packer, InnerLoopVariables(genProperties.Select(property => property.ReturnType)));

            new BodyHelper(packer)
                .Add(Emit("Result := SO"))
                .Add(genProperties.Select(property => Emit(PackStatement(property.ReturnType, $"{ValueParameter}.{FieldName(packerType, property.Identifier)}", "Result", $"'{property.Identifier}'"))));
            return packer;
        }

        public override IGenMethod CreateUnpackerMethod(ITypeTuple unpackerType, int maxNumberOfArrayDimensions, IEnumerable<IGenProperty> genProperties)
        {
            var typeName = ElementTypeName(unpackerType);
            var unpacker = new GenSimpleMethod(typeName + FromJsonSuffix, unpackerType, GenMemberMode.Static, new ParameterTuple(SuperObjectType, JsonParameter));
            DeclareLoopVariables(unpacker, maxNumberOfArrayDimensions);
            DeclareLoopVariables(unpacker, InnerLoopVariables(genProperties.Select(property => property.ReturnType)));

            var body = new BodyHelper(unpacker);
            // A unit record is a value and needs no Create; a proxy class instance is created
            // first.
            if (!IsUnitRecord(unpackerType))
                body.Add(Emit("Result := {0}.Create", typeName));
            body.Add(genProperties.Select(property => Emit(UnpackStatement(property.ReturnType, $"Result.{FieldName(unpackerType, property.Identifier)}", JsonParameter, $"'{property.Identifier}'"))));
            return unpacker;
        }

        // a record with an alias is the record of its own unit, with its own field names; the others are the proxy classes
        // CreateProxyClass makes, with their fields
        private bool IsUnitRecord(ITypeTuple type)
        {
            return type.UserDefined is IRecordMirror && type.UserDefined[this.CurrentLanguage()] != null;
        }

        private string FieldName(ITypeTuple type, string identifier)
        {
            // Example: identifier "Name" stays "Name" in a unit record and becomes "FName" in a
            // proxy class.
            return (IsUnitRecord(type) ? string.Empty : FieldPrefix) + identifier;
        }

        // the fields of an inner record, which has no type name a function could take or return: they are packed in place
        private IEnumerable<Tuple<string, ITypeTuple>> InnerFields(ITypeTuple type)
        {
            // Each member is resolved to its name and type; the type must hold a record mirror.
            return ((IRecordMirror)type.UserDefined).Members.Select(member => TypeResolver.ResolveType(member));
        }

        // the loop variables that arrays of inner records and the array fields of inner records (packed in place) use: a
        // field's loops follow those of the arrays that hold its record
        private int InnerLoopVariables(IEnumerable<ITypeTuple> types)
        {
            // Per inner record type: its own dimensions plus the largest need among its fields,
            // where a field needs the larger of its own dimensions and its nested records' loops;
            // the result is the maximum over all types, 0 when none is an inner record. Example: a
            // one-dimensional array of an inner record whose field is a two-dimensional array
            // needs 1 + 2 = 3 variables, i0 to i2.
            return types.Where(type => new SerializableType(type).Kind == SerializableKind.InnerRecord)
                .Select(type => type.Mirrored.Dimensions.Count + InnerFields(type)
                    .Select(field => Math.Max(field.Item2.Mirrored.Dimensions.Count, InnerLoopVariables(new[] { field.Item2 })))
                    .DefaultIfEmpty(0).Max())
                .DefaultIfEmpty(0).Max();
        }

        // one statement that writes source into container.X[key] (X after the JSON type), element by element for arrays;
        // outer counts the loops of the arrays that hold the inner record whose field this is
        private string PackStatement(ITypeTuple type, string source, string container, string key, int depth = 0, int outer = 0)
        {
            var serializable = new SerializableType(type);
            // depth counts the array levels already looped; once all explicit ones are done the
            // element itself is written.
            if (depth >= ExplicitDimensions(serializable))
            {
                if (serializable.Kind == SerializableKind.InnerRecord)
                {
                    var record = $"{container}.O[{key}]";
                    // The record becomes a nested object with one key per field; outer + depth
                    // passes on the loops already in use, so the fields' loops take the next
                    // numbers.
                    return $"begin {record} := SO; " + string.Join("; ", InnerFields(type).Select(field =>
                        PackStatement(field.Item2, $"{source}.{field.Item1}", record, $"'{field.Item1}'", 0, outer + depth))) + "; end";
                }
                var json = SerializableType.DetermineJsonType(serializable.Kind, 0);
                return $"{container}.{Accessor(json)}[{key}] := {PackValue(serializable, type, source)}";
            }

            // Example for a one-dimensional source x, container C and key 0: begin C.O[0] :=
            // SA([]); for i0 := 0 to Length(x) - 1 do C.O[0].AsArray.<accessor>[i0] := x[Low(x) +
            // i0]; end. Low keeps the loop index zero based whatever the array's low bound is.
            var loop = LoopVariable + (outer + depth);
            var array = $"{container}.O[{key}]";
            var element = PackStatement(type, $"{source}[Low({source}) + {loop}]", array + ".AsArray", loop, depth + 1, outer);
            return $"begin {array} := SA([]); for {loop} := 0 to Length({source}) - 1 do {element}; end";
        }

        // one statement that reads container.X[key] into target, element by element for arrays (outer as in PackStatement)
        private string UnpackStatement(ITypeTuple type, string target, string container, string key, int depth = 0, int outer = 0)
        {
            var serializable = new SerializableType(type);
            if (depth >= ExplicitDimensions(serializable))
            {
                if (serializable.Kind == SerializableKind.InnerRecord)
                    return "begin " + string.Join("; ", InnerFields(type).Select(field =>
                        UnpackStatement(field.Item2, $"{target}.{field.Item1}", $"{container}.O[{key}]", $"'{field.Item1}'", 0, outer + depth))) + "; end";
                var json = SerializableType.DetermineJsonType(serializable.Kind, 0);
                return $"{target} := {UnpackValue(serializable, type, $"{container}.{Accessor(json)}[{key}]")}";
            }

            var loop = LoopVariable + (outer + depth);
            var array = $"{container}.O[{key}].AsArray";
            var elements = $"for {loop} := 0 to {array}.Length - 1 do " +
                           UnpackStatement(type, $"{target}[Low({target}) + {loop}]", array, loop, depth + 1, outer);
            // An open bound array is sized to the JSON array's length before filling; a fixed
            // bound array is filled in place.
            return serializable.Dimensions[depth].HasOpenBound
                ? $"begin SetLength({target}, {array}.Length); {elements}; end"
                : elements;
        }

        private static string PackValue(SerializableType serializable, ITypeTuple type, string source)
        {
            switch (serializable.Kind)
            {
                case SerializableKind.Enum:
                    // Enums travel as their ordinal and come back through a cast in UnpackValue.
                    return $"Ord({source})";
                case SerializableKind.DateTime:
                    // the same text in every locale, milliseconds included: yyyy-mm-ddThh:nn:ss.zzz
                    return $"FormatDateTime('yyyy-mm-dd\"T\"hh\":\"nn\":\"ss\".\"zzz', {source})";
                case SerializableKind.Record:
                    return $"{ElementTypeName(type)}{ToJsonSuffix}({source})";
                case SerializableKind.PersistentClass:
                    return $"{source}.ToJson";
                default:
                    return source;
            }
        }

        private static string UnpackValue(SerializableType serializable, ITypeTuple type, string read)
        {
            switch (serializable.Kind)
            {
                case SerializableKind.Enum:
                    return $"{ElementTypeName(type)}({read})";
                case SerializableKind.DateTime:
                    // Reads the fields at the fixed positions of the text PackValue writes: year
                    // 1-4, month 6-7, day 9-10, hour 12-13, minute 15-16, second 18-19,
                    // milliseconds 21-23.
                    return $"EncodeDateTime(StrToInt(Copy({read}, 1, 4)), StrToInt(Copy({read}, 6, 2)), StrToInt(Copy({read}, 9, 2)), " +
                           $"StrToInt(Copy({read}, 12, 2)), StrToInt(Copy({read}, 15, 2)), StrToInt(Copy({read}, 18, 2)), StrToInt(Copy({read}, 21, 3)))";
                case SerializableKind.Char:
                    // A char travels as a string; Delphi strings are indexed from 1, so this is
                    // its first char.
                    return $"{read}[1]";
                case SerializableKind.Record:
                    return $"{ElementTypeName(type)}{FromJsonSuffix}({read})";
                case SerializableKind.PersistentClass:
                    return $"{ElementTypeName(type)}.FromJson({read})";
                default:
                    return read;
            }
        }

        // the SuperObject accessor of a JSON type: B[], D[], C[], I[], S[], A[] or O[]
        private static string Accessor(JsonType json)
        {
            switch (json)
            {
                case JsonType.Boolean: return "B";
                case JsonType.Double: return "D";
                case JsonType.Currency: return "C";
                case JsonType.Int: return "I";
                case JsonType.String: return "S";
                case JsonType.Array: return "A";
                default: return "O";
            }
        }

        private static int ExplicitDimensions(SerializableType serializable)
        {
            // A dimension the type reports as implicit is not looped: two dimensions, one of them
            // implicit, give one loop.
            return serializable.Dimensions.Length - (serializable.HasImplicitDimension() ? 1 : 0);
        }

        private static string ElementTypeName(ITypeTuple type)
        {
            // Works on a clone, so clearing the dimensions leaves the caller's mirror unchanged.
            var element = (IGenTypeMirror)type.Mirrored.Clone();
            element.Dimensions.Clear();
            return element.ToTypeTuple(type.UserDefined).DelphiMethodCompatibleName();
        }

        private static void DeclareLoopVariables(IGenMethod method, IEnumerable<IParameterTuple> parameters)
        {
            // Uses the deepest dimension count among the parameters, 0 when there are none.
            DeclareLoopVariables(method, parameters.Select(parameter => parameter.Mirrored.Dimensions.Count).DefaultIfEmpty(0).Max());
        }

        private static void DeclareLoopVariables(IGenMethod method, int count)
        {
            for (var i = 0; i < count; i++)
            {
                var loop = LoopVariable + i;
                // Skips a variable already declared in the Var section, so calling with 2 and then
                // 3 adds i0 and i1, then only i2.
                if (!method[GenSectionKind.Var].Members.Any(member => member.ToString().StartsWith(loop + " :", StringComparison.Ordinal)))
                {
                    method.Add(new GenAnonBody($"{loop} : Integer"));
                }
            }
        }

        // the statements that fill the guid array: own instance, a new message id, the given initializers
        private IEnumerable<IGenMultiLine> GuidStatements(IEnumerable<KeyValuePair<GuidIndex, IGenMultiLine>> guidInitializers)
        {
            var stmts = new List<IGenMultiLine>();
            // Each GuidIndex value first gets a default: CallerID the own InstanceID, MessageID a
            // new guid, the rest the empty guid; the given initializers are applied after these.
            foreach (GuidIndex index in Enum.GetValues(typeof(GuidIndex)))
            {
                SetGuidStmt(stmts, index, index == GuidIndex.CallerID ? "InstanceID"
                                        : index == GuidIndex.MessageID ? GuidClassHelper + ".NewGuid"
                                        : GuidClassHelper + ".Empty");
            }
            foreach (var initializer in guidInitializers)
            {
                SetGuidStmt(stmts, initializer.Key, initializer.Value);
            }
            // SetLength goes in front of the collected statements, sized by their count.
            return new[] { Emit("SetLength({0}, {1})", GuidsLocalVar, stmts.Count) }.Concat(stmts);
        }

        #endregion

        public override void CreatePackage(IEnumerable<UnitDesciptor> unitsToImport, IGenModule iface, params IGenModule[] additionalModules)
        {
            // Null entries are dropped before both the package file and RegisterComponents use the
            // list.
            var modules = additionalModules.Where(module => module != null).ToList();

            // referenced units of this project lie beside the generated ones
            var imported = unitsToImport.Select(unit => unit.File != null || unit.Assembly != null || unit.Unit == null
                ? unit
                : new UnitDesciptor(unit.Unit + SourceExtension, unit.Unit));
            var generated = new[] { iface }.Concat(modules).Select(module => module.ToFileUnitPair());

            // The package is named after the interface module, so "Calc" gives "CalcPackage", and
            // it requires rtl.
            var packageFileInfo = new PackageFileInfo(LanguageSpecificDirectory(GenerateDirectory).FullName, iface.Identifier + "Package", SourceExtension);
            WriteDpkFile(packageFileInfo, new[] { new UnitDesciptor(assembly: "rtl") }, imported, generated);

            RegisterComponents(iface, modules);
        }
    }
}
