/*
 * Reads a YAML interface definition file into a model of interface methods, guids, records,
 * classes, enums, type aliases, constants and imports, and resolves type names against .NET types
 * and against types defined in other definition files. ParseFile is the entry point. It builds a
 * Parser whose constructor walks the entries of each document's root mapping and hands each child
 * key to a private handler found through a name-derived dispatch table, so a key such as
 * define-method reaches Dyn_define_method. The handlers fill the parser's lists and tables, which
 * the public properties expose afterwards. Type resolution goes through aliases, a generic-syntax
 * rewrite, reflection, this file's own types and finally other parsers. Those parsers are shared
 * through MemoryCache and the referenced-parser table, so mutually importing files reuse one
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Caching;
using System.Text;
using System.Text.RegularExpressions;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Records;
using SYDENOR.Code.Generator.CSharp;
using SYDENOR.Code.Generator.CSharp.Infrastructure;
using SYDENOR.Data.Yaml;
using SYDENOR.Interop.RPC.InterfaceGenerator.Licensing;
using SYDENOR.Interop.RPC.InterfaceGenerator.Mirror;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser {
    public partial class Parser : IParser, ITypeResolver {
        /// <summary>
        /// Signature shared by the dispatchable handlers: nesting depth, the enclosing key, and the
        /// raw YAML value or, when called from inside a method declaration, an ItemInDeclaration.
        /// </summary>
        private delegate void DynamicCallHandler(int indent, string parent, Object item);

        /// <summary>
        /// Called once per entry of a document's root mapping; the results are combined into the
        /// parse success flag.
        /// </summary>
        private delegate bool ParseYamlStatement(IMappingEntry item);

        /// <summary>
        /// Group names used to read GenericsParser matches; they must equal the named groups in its
        /// pattern.
        /// </summary>
        private const string CollectionTypeGroup = "CollectionType";
        private const string BaseTypeGroup = "BaseType";

        /// <summary>
        /// Matches the "X of Y" generic syntax, e.g. "List of Int32" captures List as
        /// CollectionType and Int32 as BaseType; the match is not anchored, so it is found anywhere
        /// in the name.
        /// </summary>
        private static readonly Regex GenericsParser =
            new Regex(@"(?<CollectionType>[\w.]+)\s+of\s+(?<BaseType>[\w.]+)",
                      RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Stays false until the constructor's ReadYamlFile returns, so a parser still being
        /// constructed reports false to anyone reaching it through the cache.
        /// </summary>
        public bool IsParsedSucessfully { get; private set; }

        /// <summary>
        /// Reads the file (possibly from cache), parses it as a YAML stream and feeds every
        /// root-mapping entry to statementParser. The non-short-circuit &amp; keeps calling the
        /// parser after a false result, so all statements are still processed, and the result is
        /// false if any returned false or the stream could not be created.
        /// </summary>
        private bool ReadYamlFile(FileInfo defFile, ParseYamlStatement statementParser) {
            String content;
            IDocumentStream stream;
            return TryReadFile(defFile, out content) &&
                   YamlEx.TryCreateYamlStream(content, out stream) &&
                   SelectAllComplexDocuments(stream)
                           .Aggregate(true, (current, item) => current & statementParser(item));
        }

        /// <summary>
        /// Lists only the directory's immediate files whose extension matches
        /// Program.YamlExtensionPattern, skipping full paths already in alreadyParsed; enumeration
        /// is lazy.
        /// </summary>
        public static IEnumerable<FileInfo> YamlFiles(DirectoryInfo definitionDirectory, ISet<string> alreadyParsed) {
            return definitionDirectory.EnumerateFiles().Where(file => Program.YamlExtensionPattern.IsMatch(file.Extension) && !alreadyParsed.Contains(file.FullName));
        }

        /// <summary>
        /// Documents whose root is not a mapping are dropped; the entries of the remaining roots
        /// are flattened into one sequence in document order.
        /// </summary>
        private static IEnumerable<IMappingEntry> SelectAllComplexDocuments(IEnumerable<IDocument> stream) {
            return stream.Select(doc => doc.Root)
                .OfType<IMapping>()
                .SelectMany(root => root);
        }

        /// <summary>
        /// Full path to parser for every definition file consulted, including this parser itself,
        /// so a foreign file is looked up here before ParseFile is asked.
        /// </summary>
        private readonly IDictionary<string, IParser> _referencedParsers = new Dictionary<string, IParser>();
        /// <summary>
        /// Method name to all of its declarations; more than one entry means the method is
        /// overloaded.
        /// </summary>
        private readonly IDictionary<string, IList<IDeclaration>> _ifaceMethodTable = new Dictionary<string, IList<IDeclaration>>();
        /// <summary>
        /// Random until a guid statement at interface level overwrites it; License is checked
        /// against this value.
        /// </summary>
        private Guid _ifaceGuid = Guid.NewGuid();
        private Guid _senderGuid = Guid.NewGuid();
        private readonly List<IRecordMirror> _records = new List<IRecordMirror>();
        private readonly List<IClassMirror> _classes = new List<IClassMirror>();
        /// <summary>
        /// Parent key to pairs of imported name and its from.name form, filled by named imports.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> _specificImports = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Parent key to modules imported with '*'; AnalyzeType searches the list stored under this
        /// file's fully qualified name.
        /// </summary>
        private readonly Dictionary<string, List<string>> _genericImports = new Dictionary<string, List<string>>();
        /// <summary>
        /// Values are boxed long or decimal, as produced by DefineTypealiasOrConstantImpl.
        /// </summary>
        private readonly List<Tuple<string, object>> _constants = new List<Tuple<string, object>>();
        private readonly List<Tuple<string, string>> _aliases = new List<Tuple<string, string>>();
        private readonly List<IEnumMirror> _enums = new List<IEnumMirror>();
        /// <summary>
        /// Maps YAML keys to the private instance handlers; built in the constructor from method
        /// names.
        /// </summary>
        private readonly DynamicCallableMethodTable<Parser, DynamicCallHandler> _dynamicCallableMethodTable;
        private readonly LicenseBase _license;

        private delegate T ConvertFromScalar<out T>(IScalar scalar);

        private delegate void SetIfaceProperty<in T>(T value);

        private delegate void SetDeclarationProperty<in T>(IDeclaration decl, T value);

        /// <summary>
        /// Bundles a scalar converter with an interface-level and a declaration-level setter; a
        /// null setter marks the property as not allowed at that level, which DynExecuteProperty
        /// turns into a SyntaxException.
        /// </summary>
        private struct SetterFamily<T> {
            public readonly ConvertFromScalar<T> Convert;
            public readonly SetIfaceProperty<T> IfaceSetter;
            public readonly SetDeclarationProperty<T> DeclSetter;

            public SetterFamily(ConvertFromScalar<T> convert, SetIfaceProperty<T> ifaceSetter, SetDeclarationProperty<T> declSetter) {
                Convert = convert;
                IfaceSetter = ifaceSetter;
                DeclSetter = declSetter;
            }
        }

        /// <summary>
        /// Private, so parsers are created through ParseFile, which supplies the cache key and
        /// replaces the cache entry made here.
        /// </summary>
        private Parser(FileInfo inputFile, LicenseBase license, string cacheKey) {
            // Key derivation takes the part after the first underscore and turns the remaining
            // underscores into hyphens, so Dyn_define_record answers to define-record and
            // Dyn_sender_guid to sender-guid.
            _dynamicCallableMethodTable = 
                new DynamicCallableMethodTable<Parser, DynamicCallHandler>(
                    this,
                    method => method.Substring(method.IndexOf("_", StringComparison.Ordinal) + 1).Replace('_', '-'),
                    BindingFlags.Instance | BindingFlags.NonPublic);

            InputFile = inputFile;
            _referencedParsers[InputFile.FullName] = this; // self reference
            Name = new FullyQualifiedName(TrimDefinitionFileExtension(InputFile.Name)); // set namespace + fqn

            _license = license;

            ProgramState.Logger.Log(this, "success open file: name: {1} in {0} [{2}]", inputFile, Name, inputFile.FullName);

            // Every top-level entry returns true, so IsParsedSucessfully turns false only through
            // the read and stream steps, while exceptions thrown by handlers propagate out of the
            // constructor.
            ParseYamlStatement parseComplex = item => {
                string target = item.KeyText();
                ProgramState.Logger.Log(this, "found item: {0} -> {1}: {2}", target, item, item.GetType());
                FoundComplexStatement(0, target, item);
                return true;
            };

            MemoryCache.Default.Add(cacheKey, this, new CacheItemPolicy()); // cached before it parses: definition files importing each other get this one, not a new parser
            IsParsedSucessfully = ReadYamlFile(inputFile, parseComplex);
        }

        public IReadOnlyDictionary<string, IParser> ReferencedParsers => new ReadOnlyDictionary<string, IParser>(_referencedParsers);

        public FileInfo InputFile { get; private set; }

        public IFullyQualifiedName Name { get; private set; }

        /// <summary>
        /// Returns the stored license only while it is non-null and valid for the current interface
        /// guid, otherwise a fresh InvalidLicense, so the result depends on whether a guid
        /// statement has been parsed yet.
        /// </summary>
        public LicenseBase License 
            => _license?.IsValidForProject(_ifaceGuid) == true ? _license : new InvalidLicense(null);

        public override string ToString() {
            return string.Format("{0} in {1} [{2}]", Name, InputFile.FullName, License);
        }

        /// <summary>
        /// "Service.g.yaml" is cut at the last dot to "Service.g" before the TrimEnd(".g")
        /// extension is applied; a name without any dot gives LastIndexOf -1, and Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string TrimDefinitionFileExtension(string definitionFile) {
            return definitionFile
                    .Substring(0, definitionFile.LastIndexOf('.'))
                    .TrimEnd(".g");
        }

        /// <summary>
        /// Expects the entry's value to be a mapping, otherwise the cast throws
        /// InvalidCastException. Each child key selects a handler that gets indent + 1 and the
        /// top-level key as parent; unknown keys are logged as ArgumentException without stopping
        /// the loop.
        /// </summary>
        private void FoundComplexStatement(int indent, string parent, IMappingEntry item) {
            ProgramState.Logger.Log(this, "found complex rule: {0} -> {1}", item.Key, item.Value);
            foreach (IMappingEntry entry in (IMapping) item.Value) {
                string key = entry.KeyText();
                IDataItem value = entry.Value;

                ProgramState.Logger.Log(this, "iterate entry: {0} -> {1}", key, value);
                DynamicCallHandler method;
                if (_dynamicCallableMethodTable.TryGetMethod(key, out method)) { // recursion
                    ProgramState.Logger.Log(this, @"calling method: {0} with {1}, {2}", method.Method.Name, parent, value);
                    method(indent + 1, parent, value);
                } else {
                    ProgramState.Logger.Log(this, new ArgumentException(string.Format("method not found {0}", key), "item"));
                }
            }
        }

        /// <summary>
        /// Returns the cached parser for this directory and file name when one exists, without
        /// reparsing; otherwise builds one and caches it until the file or its directory changes.
        /// </summary>
        public static IParser ParseFile(FileInfo definitionFile, LicenseBase license) {
            if (definitionFile == null) {
                throw new ArgumentNullException("definitionFile");
            }
            DirectoryInfo absoluteDefFileDir = definitionFile.Directory; // absolute path, because we only accept fileinfos
            if (absoluteDefFileDir == null || !absoluteDefFileDir.Exists) {
                throw new ArgumentException(string.Format("{0} is not an absolute + readable File", definitionFile), "definitionFile");
            }

            MemoryCache cache = MemoryCache.Default;

            // The key combines directory and file name, e.g. parser:file:<dir>#Service.yaml; the
            // constructor uses the same key for its temporary self-entry.
            string key = "parser:file:" + absoluteDefFileDir.FullName + "#" + definitionFile.Name;
            IParser cachedDefModel = cache.Get(key, null) as IParser;
            if (cachedDefModel == null) {
                // The finally removes the self-entry even when the constructor throws, so a failed
                // parse leaves no half-built parser in the cache.
                try {
                    cachedDefModel = new Parser(definitionFile, license, key);
                } finally {
                    cache.Remove(key); // the entry the parser made of itself while parsing
                }
                ProgramState.Logger.Log(cachedDefModel, "Start parsing: {0}", definitionFile);
                var changeMonitors = new HostFileChangeMonitor(new[] {absoluteDefFileDir.FullName, definitionFile.FullName});
                // Re-added with change monitors on the directory and the file, so editing either
                // evicts the parser and the next call parses afresh.
                cache.Add(key, cachedDefModel, new CacheItemPolicy { ChangeMonitors = { changeMonitors } });
            }
            return cachedDefModel;
        }
        /// <summary>
        /// Lazily yields enums, then records, then classes; ImportFromYamlFile searches this
        /// sequence by name.
        /// </summary>
        public IEnumerable<IUserDefinedType> UserDefinedTypes
        {
            [DebuggerStepThrough]
            get
            {
                foreach (IEnumMirror @enum in Enums)
                    yield return @enum;

                foreach (IRecordMirror @record in Records)
                    yield return @record;

                foreach (var @class in Classes)
                    yield return @class;
            }
        }

        public IEnumerable<IADTMirror> ADTMirrors => UserDefinedTypes.OfType<IADTMirror>();

        #region InterfaceGuid

        /// <summary>
        /// bool.Parse accepts only true or false text, ignoring case and surrounding blanks, and
        /// throws FormatException otherwise.
        /// </summary>
        private static SetterFamily<bool> BoolSetters(SetIfaceProperty<bool> ifaceSetter, SetDeclarationProperty<bool> declSetter) {
            return new SetterFamily<bool>(scalar => bool.Parse(scalar.ToCompactText()), // convert
                                           ifaceSetter,  declSetter);
        }
        /// <summary>
        /// A bare scalar means the property was written at interface level; an ItemInDeclaration
        /// means it sits inside a define-method entry and goes to that declaration. indent is not
        /// used, and any other value shape throws SyntaxException.
        /// </summary>
        private static void DynExecuteProperty<T>(int indent, Object source, SetterFamily<T> family) {
            if (source is IScalar) {
                if (family.IfaceSetter != null) {
                    family.IfaceSetter(family.Convert((IScalar) source));
                } else throw new SyntaxException("source cannot be specified in the interface!");
            } else if (source is ItemInDeclaration) {
                var declAndValue = (ItemInDeclaration) source;
                if (family.DeclSetter != null) {
                    family.DeclSetter(declAndValue.Declaration, family.Convert((IScalar) declAndValue.Value));  
                } else throw new SyntaxException("source cannot be specified in a declaration!"); // should be catch by dynamic dispatch before, but must be caught at runtime, because of polymorphism
            }
            else throw new SyntaxException("guid is not a scalar: " + source +", but: " + source.GetType());
        }
        #endregion
        #region InterfaceMethods
        /// <summary>
        /// Handles define-method: each entry under it becomes one method declaration via
        /// DefineMethodImpl.
        /// </summary>
        [Callable]
        private void Dyn_define_method(int indent, string parent, Object methods) {
            var reducer = new YamlEx.Reducer(DefineMethodImpl);
            YamlEx.MapAndReduce(reducer, indent, parent, methods);
        }

        /// <summary>
        /// Each child key of the method entry is dispatched through the same table with the value
        /// wrapped in ItemInDeclaration, so handlers such as return and guid write into this
        /// declaration; unknown keys are logged and skipped.
        /// </summary>
        private void DefineMethodImpl(int indent, string parent, IMappingEntry method) {
            ProgramState.Logger.Log(this, "rec define method in {0} of type: {1}", parent, method);

            string methodName = method.KeyText();

            IDeclaration decl = NewIfaceMethodDeclaration(methodName);
            foreach (var mapping in method.IterateOverValue<IMappingEntry>()) {
                string child = mapping.KeyText();
                IDataItem entryValue = mapping.Value;
                DynamicCallHandler handler;
                if (_dynamicCallableMethodTable.TryGetMethod(child, out handler)) {
                    handler(indent + 1, methodName, new ItemInDeclaration(decl, entryValue));
                } else {
                    ProgramState.Logger.Log(this, "{0} -> {1} : {2}", mapping.Key, mapping.Value, mapping.Value.GetType());    
                }
            }           
        }
        
        /// <summary>
        /// A repeated name marks all of its declarations as needing a specific overload name:
        /// defining send once leaves it unflagged, a second send flags both, and a third is flagged
        /// on arrival as well.
        /// </summary>
        private IDeclaration NewIfaceMethodDeclaration(string method) {
            IList<IDeclaration> decls = _ifaceMethodTable.GetOrPut(method, _ => new List<IDeclaration>());
            var decl = new Declaration(method);
            decls.Add(decl);
            if (decls.Count > 1) {
                foreach (IDeclaration d in decls) {
                    d.NeedsSpecificOverloadName = true;
                }
            }
            return decl;
        }

        public IEnumerable<KeyValuePair<string, IList<IDeclaration>>> IfaceMethodTable => _ifaceMethodTable;

        /// <summary>
        /// Only valid inside a method declaration, since it needs the ItemInDeclaration wrapper;
        /// the value's text is resolved through ResolveType.
        /// </summary>
        [Callable]
        private void Dyn_return(int indent, string method, Object dynRetType) {
            ItemInDeclaration item;
            if (!dynRetType.IsAs(out item)) {
                throw new SyntaxException(string.Format("we need a reference to the current declaration!, but have: {0} of type: {1}", dynRetType, dynRetType.GetType()));
            }
            item.Declaration.ReturnType = ResolveType(item.Value.ToString());
        }

        #endregion
        #region Guids

        public Guid IfaceGuid { get { return _ifaceGuid; } }

        public Guid SenderGuid { get { return _senderGuid; } }

        /// <summary>
        /// Sets the interface guid from a scalar, or a method's guid inside a declaration, then
        /// requires License to be valid for the interface guid, throwing
        /// UnauthorizedAccessException otherwise; the check runs on both paths.
        /// </summary>
        [Callable]
        private void Dyn_guid(int indent, string parent, Object guidSource) {
            DynExecuteProperty(indent, guidSource,
                GuidSetterFamily(pInterfaceGuid => _ifaceGuid = pInterfaceGuid,
                                (declaration, pDeclarationGuid) => declaration.Guid = pDeclarationGuid));
            if (!License.IsValidForProject(_ifaceGuid)) {
                throw new UnauthorizedAccessException(string.Format("{0} is invalid [{1}]", License, _ifaceGuid));
            }
        }

        /// <summary>
        /// Interface level only: the null declaration setter makes DynExecuteProperty throw
        /// SyntaxException when used inside a method.
        /// </summary>
        [Callable]
        private void Dyn_sender_guid(int indent, string parent, Object guidSource) {
            DynExecuteProperty(indent, guidSource,
                GuidSetterFamily(pSenderGuid => _senderGuid = pSenderGuid, null)); 
        }

        /// <summary>
        /// new Guid(string) throws FormatException for text that is not a recognised guid format.
        /// </summary>
        private static SetterFamily<Guid> GuidSetterFamily(SetIfaceProperty<Guid> setter, SetDeclarationProperty<Guid> declProp) {
            return new SetterFamily<Guid>(scalar => new Guid(scalar.ToCompactText()),
                                           setter, declProp);
        }
        #endregion
        #region TypeResolving
        /// <summary>
        /// Keeps Item1 unchanged and resolves Item2 as a type name.
        /// </summary>
        public Tuple<string, ITypeTuple> ResolveType(Tuple<string, string> typeInfo, bool lenient = false, bool isFromResolver = false) {
            return Tuple.Create(typeInfo.Item1, ResolveType(typeInfo.Item2, lenient, isFromResolver));
        }

        /// <summary>
        /// Normalizes the name, strips a trailing '?' as nullability, substitutes an alias, and
        /// rewrites 'X of Y' generics into reflection and C# forms. It then tries AnalyzeType and
        /// falls back to GenTypeMirror.CreateFromDotNet; nullability and the alias used are stored
        /// on the mirrored type.
        /// </summary>
        public ITypeTuple ResolveType(string origTypeName, bool lenient = false, bool isFromResolver = false) {
            string typeName = ReplaceArrayBounds(origTypeName);

            bool nullable = false;
            // An empty name makes Last() throw InvalidOperationException.
            if (typeName.Last() == '?') {
                typeName = typeName.Substring(0, typeName.Length - 1);
                nullable = true;
            }

            string reducedNullable = typeName;

            // An alias matches when its name, its raw target or its normalized target equals the
            // name; each match yields the alias name with its normalized target, e.g. alias
            // Handle: Int32 turns Handle into Int32.
            var typedefs = from alias in Aliases
                           select new {alias, left = alias.Item1}
                            into a
                            select new {a, right = a.alias.Item2}
                            into a
                            select new {a, cleanedRight = ReplaceArrayBounds(a.right)}
                            into a
                            where a.a.a.left == reducedNullable ||
                                  a.a.right == reducedNullable ||
                                  a.cleanedRight == reducedNullable
                            select new NameTypePair(a.a.a.left, a.cleanedRight);
            
            // Duplicates collapse by the set's equality; when several distinct aliases match, the
            // one used is whichever the set enumerates first.
            NameTypePair fromAlias = new HashSet<NameTypePair>(typedefs).FirstOrDefault();

            if (fromAlias != null) {
                typeName = fromAlias.Type;
            }

            string mirror = typeName;
            Match match = GenericsParser.Match(typeName);
            if (match.Success) {
                // Each base type is resolved recursively and appended twice: as a reflection name,
                // e.g. List of Int32 becomes List`1[<full name of Int32>], and as a C# declaration
                // List<...> for the mirror.
                string[] baseTypeParts = Regex.Split(match.Groups[BaseTypeGroup].Value, @"\s+,\s+"); // split base type on comma, argList of base type
                mirror = typeName = match.Groups[CollectionTypeGroup].Value;
                for (int i = 0; i < baseTypeParts.Length; i++) {
                    ITypeTuple tt = ResolveType(baseTypeParts[i], lenient, isFromResolver);
                    if (i == 0) {
                            typeName += "`" + baseTypeParts.Length + "[";
                            mirror += "<";
                    }
                    string comma = i < baseTypeParts.Length - 1 ? "," : "";
                    typeName += tt.GetFullQualifiedName() + comma;
                    mirror += tt.Mirrored.ToCSDecl() + comma;
                }
                typeName += "]";
                mirror += ">";
            }

            // With lenient set, AnalyzeType returns a tuple even when reflection finds nothing.
            ITypeTuple retType = AnalyzeType(typeName, mirror, lenient);

            if (retType == null) {
                ITypeResolver resolver = isFromResolver ? null : this; // no endless recursion
                retType = GenTypeMirror.CreateFromDotNet(typeName, null, resolver);
            }
            // prevent endless recursion, especially when type is not present;

            retType.Mirrored.IsNullable = nullable;
            retType.Mirrored.FromAlias = fromAlias;

            return retType;
        }

        /// <summary>
        /// Only constants whose value text parses as Int64 with NumberStyles.Any count; none gives
        /// null, and two parsable constants with the same name make SingleOrDefault throw
        /// InvalidOperationException.
        /// </summary>
        public long? ResolveConstant(string constantName) {
            var constantValues = from constant in Constants
                                         where constant.Item1 == constantName && constant.Item2 != null
                                         select constant
                                           into constant
                                           select new {constant, constantDef = constant.Item2.ToString()}
                                               into a
                                               select new {a, constantValue = a.constantDef.TryToInt64(NumberStyles.Any)}
                                                   into a
                                                   where a.constantValue != null
                                                   select a.constantValue;
            return constantValues.SingleOrDefault();
        }
        #region AnalyzeType
        /** analyze the type for an suitable .net type */
        private ITypeTuple AnalyzeType(string typeName, string mirror, bool lenient) {
            // Reflection comes first: a type found by Type.GetType, or any name when lenient, is
            // returned directly with a mirror built from the C# form; a lenient miss carries a
            // null Type.
            Type found = Type.GetType(typeName, false);
            if (found != null || lenient) {
                return new TypeTuple(found, GenTypeMirror.CreateFromDotNet(mirror).Mirrored);
            }

            // special treatment of mirrored types
            ITypeTuple fromSelf = TryResolveDotNet(Name.FullyQualified, typeName, mirror);
            if (fromSelf != null) {
                return fromSelf;
            }
            // look only in imported modules which are from the same namespace (assume: generic import happened)
            List<string> genericImports;
            // Generic imports are searched in the order they were added and the first namespace
            // that resolves wins; with no import list the result is null.
            return (_genericImports.TryGetValue(Name.FullyQualified, out genericImports) ? genericImports : Enumerable.Empty<string>())
                        .Select(genericImport => new {genericImport, resolved = TryResolveDotNet(genericImport, typeName, mirror)})
                        .Where(a => a.resolved != null)
                        .Select(a => a.resolved)
                        .FirstOrDefault();
        }

        [DebuggerStepThrough]
        private static string ReplaceArrayBounds(string typeName) {
            // Removes blanks around every non-word character and turns an open bound [* into [0,
            // e.g. "Int32 [ * ]" becomes "Int32[0]".
            return Regex.Replace(typeName.Trim(), @"\s*([^\w\s])\s*", "$1").Replace("[*", "[0"); // keeps the blanks between words, as in "List of Int32"
        }

        /// <summary>
        /// Tries reflection on the namespace-qualified name, else the user-defined types under the
        /// qualified mirror name.
        /// </summary>
        private ITypeTuple TryResolveDotNet(string @namespace, string typeName, string mirror) {
            Type resolvedType = Type.GetType(new FullyQualifiedName(@namespace, typeName).FullyQualified);
            var fqnMirrored = new FullyQualifiedName(@namespace, mirror);
            return resolvedType != null ?
                    new TypeTuple(resolvedType, GenTypeMirror.CreateFromDotNet(fqnMirrored).Mirrored) :
                    TryResolveUserDefined(fqnMirrored);
        }
        /// <summary>
        /// Results are cached under type:&lt;qualified name&gt; with a one-minute sliding expiry; a
        /// null result is not cached, so failed lookups are retried on every call.
        /// </summary>
        private ITypeTuple TryResolveUserDefined(IFullyQualifiedName fqnMirrored) {
            MemoryCache cache = MemoryCache.Default;
            string key = "type:" + fqnMirrored.FullyQualified;
            var resolved = cache[key] as ITypeTuple;
            if (resolved == null) { // not cached
                resolved = ImportFromYamlFile(fqnMirrored);
                if(resolved != null) {
                    cache.Add(key, resolved, new CacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(1) });
                }
            }
            return resolved;
        }

        private ITypeTuple ImportFromYamlFile(IFullyQualifiedName fqnMirrored) {
            // only one item can have that namespace+name! (dlls are single point of failures already, which we cannot circumvent, so this is ok)
            Func<IUserDefinedType, bool> pred = pMirror => pMirror.Name == fqnMirrored.TypeName.CutRightOf('[');
            Func<IUserDefinedType, ITypeTuple> creator = pMirror => pMirror == null ? null : GenTypeMirror.CreateFromDotNet(fqnMirrored, pMirror);

            // This file's own types come first; SingleOrDefault throws if two of them share the
            // name.
            ITypeTuple localResolve = creator(UserDefinedTypes.SingleOrDefault(pred));
            if (localResolve != null) {
                return localResolve;
            }
            // Excludes this file by case-insensitive path comparison, so a parser never imports
            // itself.
            Predicate<FileInfo> isForeign = pFile => !string.Equals(pFile.FullName, InputFile.FullName, StringComparison.InvariantCultureIgnoreCase);

            // ParseFile returns a parser already in MemoryCache, including one still under
            // construction; that one has IsParsedSucessfully false and is filtered out below,
            // which stops mutually importing files from recursing without end.
            Func<FileInfo, IParser> getParser = pFile =>                // Reuse cached parser or create new
                                _referencedParsers.GetOrPut(pFile.FullName, _ => ParseFile(pFile, License));

            // if it is a special mirrored type, therefore bad balanced definitions shouldn't screw up the usage
            var resolves = from yamlFile in GetFullPathOfDefinitionFile(fqnMirrored.Namespace).Where(yamlFile => isForeign(yamlFile))
                           select new {yamlFile, parser = getParser(yamlFile)}                            // RecMap iteration yields file and parser for foreign, valid files
                           into a
                           where a.parser.IsParsedSucessfully                               // if the file for given namespace is considered to be valid
                           select new {a, resolved = a.parser.ResolveType(fqnMirrored.TypeName, false)}     // resolve using it, no need for double stat-ing, because of how ResolveType works
                           into a
                           where a.resolved != null
                           select a.resolved;

            // Candidate files come from the namespace name plus each suffix; if more than one
            // foreign file resolves the type, SingleOrDefault throws InvalidOperationException.
            return resolves.SingleOrDefault(); // only unique/one at the moment
        }
        #endregion
        #endregion
        #region Records

        public IEnumerable<IRecordMirror> Records => _records;

        /// <summary>
        /// Each entry under define-record becomes a RecordMirror named by its key and filled from
        /// the entry; indent and parent are ignored.
        /// </summary>
        [Callable]
        private void Dyn_define_record(int indent, string parent, Object records) {
            var reducer = new YamlEx.Reducer((ignoreIndent, ignoreParent, record) =>
                _records.Add(new RecordMirror(record.KeyText()).Fill(record))
            );
            YamlEx.MapAndReduce(reducer, indent, parent, records);
        }

        public IEnumerable<IClassMirror> Classes => _classes;

        /// <summary>
        /// Same as define-record, but produces ClassMirror objects.
        /// </summary>
        [Callable]
        private void Dyn_define_class(int indent, string parent, Object records) {
            var reducer = new YamlEx.Reducer((ignoreIndent, ignoreParent, record) =>
                _classes.Add(new ClassMirror(record.KeyText()).Fill(record))
            );
            YamlEx.MapAndReduce(reducer, indent, parent, records);
        }
        #endregion
        #region Imports
        /// <summary>
        /// Content is cached under file:&lt;full path&gt; with a two-minute sliding expiry and
        /// dropped when the file changes. The method always returns true; a missing or unreadable
        /// file throws from the FileStream constructor instead.
        /// </summary>
        private bool TryReadFile(FileInfo file, out string content) {
            var cache = MemoryCache.Default;
            var key = "file:" + file.FullName;
            content = cache[key] as string;
            if (content == null) { // not cached
                var fs = new FileStream(file.FullName, FileMode.Open, FileAccess.Read);
                using (StreamReader sr = new StreamReader(fs, Encoding.UTF8)) {
                    content = sr.ReadToEnd();
                    var policy = new CacheItemPolicy {SlidingExpiration = TimeSpan.FromMinutes(2)};
                    policy.ChangeMonitors.Add(new HostFileChangeMonitor(new[] {file.FullName})); // invalidate on file change
                    cache.Add(key, content, policy);
                }
            }
            return true;
        }

        /// <summary>
        /// Looks next to this input file for the namespace name with each suffix, e.g. Common
        /// yields Common, Common.yaml, Common.yml, Common.g.yaml and Common.g.yml as candidates.
        /// Every existing one is returned, so several can match, and a null directory yields none.
        /// </summary>
        private IEnumerable<FileInfo> GetFullPathOfDefinitionFile(string file) {
            var suffixes = new[] { "", ".yaml", ".yml", ".g.yaml", ".g.yml" };
            var extPatterns =
                from ext in suffixes
                select new { ext, defDir = InputFile.DirectoryName }
                into a
                where a.defDir != null
                select new { a, extenedPath = Path.Combine(a.defDir, file + a.ext) };
            return extPatterns
                    .Where(a => File.Exists(a.extenedPath))
                    .Select(a => new FileInfo(a.extenedPath));
        }
        [Callable]
        private void Dyn_import_from(int indent, string parent, Object imports) {
            ImportStmtImpl(indent, parent, imports);
        }
        /// <summary>
        /// A scalar imports one module and a sequence imports each scalar in it; other shapes are
        /// ignored.
        /// </summary>
        private void ImportModule(int indent, string parent, IDataItem item) {
            if (item is IScalar) {
                ImportModuleImpl(indent, parent, (IScalar) item); // can be User Postfixed, or a string
            } else if (item is ISequence) {
                foreach (IScalar scalar in item.FilterScalars()) {
                    ImportModuleImpl(indent, parent, scalar);
                }
            }
        }

        /// <summary>
        /// Records the module as a '*' import under parent.
        /// </summary>
        private void ImportModuleImpl(int indent, string parent, IScalar import) {
            string candidate = import.ToCompactText();
            ProgramState.Logger.Log("importing: {0}", candidate, EventLogEntryType.Information);
            AddImport(parent, candidate, "*");
        }

        public IEnumerable<KeyValuePair<string, List<string>>> GenericImports => _genericImports;
        public IEnumerable<KeyValuePair<string, Dictionary<string, string>>> SpecificImports => _specificImports;

        /// <summary>
        /// '*' appends the module to parent's generic list, keeping duplicates. Any other name maps
        /// to from.name, e.g. from Common importing Point stores Point as Common.Point, and a later
        /// import of the same name overwrites it.
        /// </summary>
        private void AddImport(string parent, string from, string import) {
            if (import == "*") {
                List<string> imports;
                if (!_genericImports.TryGetValue(parent, out imports)) {
                    _genericImports[parent] = imports = new List<string>();
                }
                imports.Add(from);
            } else {
                Dictionary<string, string> imports;
                if (!_specificImports.TryGetValue(parent, out imports)) {
                    _specificImports[parent] = imports = new Dictionary<string, string>();
                }
                imports[import] = from + "." + import;
            }
        }
        #endregion
        #region TypeAliases/Enums
        /// <summary>
        /// define-typealias and define-constant share one implementation, so the value, not the key
        /// used, decides whether an entry becomes an alias or a constant.
        /// </summary>
        [Callable]
        private void Dyn_define_typealias(int indent, string parent, Object typedefs) {
            var reducer = new YamlEx.Reducer(DefineTypealiasOrConstantImpl);
            YamlEx.MapAndReduce(reducer, indent, parent, typedefs);
        }

        [Callable]
        private void Dyn_define_constant(int indent, string parent, Object constants) {
            var reducer = new YamlEx.Reducer(DefineTypealiasOrConstantImpl);
            YamlEx.MapAndReduce(reducer, indent, parent, constants);
        }

        /// <summary>
        /// Non-scalar values are ignored. Text that parses as long becomes a long constant
        /// (MaxSize: 1024), else text that parses as decimal in the current culture becomes a
        /// decimal constant (Ratio: 0.5), else the entry is an alias (Handle: Int32).
        /// </summary>
        private void DefineTypealiasOrConstantImpl(int indent, string parent, IMappingEntry item) {            
            if (!(item.Value is IScalar)) {
                return;
            }
            string name = item.KeyText();
            string orgType = item.ValueText();
            long constant;
            if (long.TryParse(orgType, out constant)) {
                _constants.Add(Tuple.Create(name, (Object)constant));
                return;
            }
            decimal floatLike;
            if (decimal.TryParse(orgType, out floatLike)) {
                _constants.Add(Tuple.Create(name, (Object)floatLike));
                return;
            }
            _aliases.Add(Tuple.Create(name, orgType));
        }

        public IEnumerable<Tuple<string, object>> Constants => _constants;

        public IEnumerable<Tuple<string, string>> Aliases => _aliases;

        #region enum parsing
        public IEnumerable<IEnumMirror> Enums => _enums;

        /// <summary>
        /// Each entry under define-enum goes to DefineEnumImpl.
        /// </summary>
        [Callable]
        private void Dyn_define_enum(int indent, string parent, Object enums) {
            var reducer = new YamlEx.Reducer(DefineEnumImpl);
            YamlEx.MapAndReduce(reducer, indent, parent, enums);
        }

        /// <summary>
        /// A scalar adds a member without an explicit value. A mapping uses only its first entry,
        /// and an empty mapping makes First() throw: a scalar value goes through long.Parse, which
        /// throws FormatException on non-integer text, and a mapping value goes to
        /// Mirror.Shared.ParseAlias. Other shapes add nothing.
        /// </summary>
        private static void AddEnumConstant(EnumMirror mirror, IDataItem @enum) {
            if (@enum is IScalar) {
                // string case, just include key, no special treatment required
                mirror.Members.Add(new EnumValueSource(((IScalar) @enum).Value.ToString(), null));
            } else if (@enum is IMapping) {
                // look if value parses into long variable, if no it is a direct mapping, for instance a bitwise union
                IMappingEntry entry = ((IMapping) @enum).First();
                if (entry.Value is IScalar) {
                    var val = new long?(long.Parse(entry.ValueText()));
                    mirror.Members.Add(new EnumValueSource(entry.KeyText(), val));
                } else if(entry.Value is IMapping) {
                    Mirror.Shared.ParseAlias(mirror, entry, true); // direct mapping
                }
            }
        }
        #endregion
        #endregion
    }
}
