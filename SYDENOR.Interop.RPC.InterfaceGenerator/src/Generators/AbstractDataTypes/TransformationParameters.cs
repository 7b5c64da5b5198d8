/*
 * Bundles the backend, parser, module, target namespace and a shared set of created serializer
 * names that abstract-data-type transformations work with. ApplyTranformations drives them: each
 * transformation runs once for every ADT mirror the parser holds, receiving this object, the
 * mirror and its members resolved into writable properties. It also decides whether a mirror needs
 * custom serialization by comparing the mirror's kind, record or class, with the JSON RTTI support
 * levels of the backend's current language.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.InterfaceGenerator.Properties;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.AbstractDataTypes {
    internal class TransformationParameters {
        IParser Parser { get; set; }
        Transformation[] Transformations { get; set; }

        public IBackend Backend { get; private set; }
        public IGenModule Module { get; private set; }

        public ISet<string> CreatedSerializers { get; private set; }
        public IGenNamespace Namespace { get; private set; }
        /// <summary>
        /// Both language-dependent flags are read from the backend's current language on every
        /// access, not captured at construction.
        /// </summary>
        public JSONRttiSupportLevel JSONRttiSupportLevel { get { return Backend.CurrentLanguage().GetJSONRttiSupportLevel(); } }
        public bool NeedsArrayAliasing { get { return Backend.CurrentLanguage().NeedsArrayAliasing(); } }

        public TransformationParameters(IBackend backend, IParser parser, IGenModule module, ISet<string> createdSerializers, IGenNamespace @namespace, params Transformation[] transformations) {
            Backend = backend;
            Parser = parser;
            Module = module;
            CreatedSerializers = createdSerializers;
            Namespace = @namespace;
            Transformations = transformations;
        }

        public IGenClass CreateAndAddClass(string name) {
            // The proxy class is created by the backend, added to the namespace, and the value
            // returned by Add is cast to IGenClass.
            return (IGenClass)Namespace.Add(Backend.CreateProxyClass(name));
        }

        public void ApplyTranformations() {
            // Transformations run in the given order, each over all mirrors; members are resolved
            // again for every transformation, so each call gets a new property list.
            foreach (var transformation in Transformations) {
                foreach (var mirror in Parser.ADTMirrors) {
                    var propList = mirror.Members.Select(ResolveProperty).ToList();
                    transformation.Invoke(this, mirror, propList);
                }
            }
        }

        IPropertyTuple ResolveProperty(Tuple<string, string> typeInfo) {
            var parsedType = Parser.ResolveType(typeInfo, false, false);
            // Throws ArgumentException when the parsed type has neither a .NET nor a user-defined
            // side; the message shows the type info, or "none" when it is null.
            if (parsedType.Item2.DotNet == null && parsedType.Item2.UserDefined == null) throw new ArgumentException(Resources.TransformationParameters_ResolveProperty_Type_info_cannot_be_resolved__ + (typeInfo != null ? typeInfo.ToString() : "none"), "typeInfo");
            return Backend.CreateProperty(parsedType, GenMemberMode.Write, true);
        }

        static IDictionary<JSONRttiSupportLevel, Type> _supportTypeMappingCache;
        /// <summary>
        /// Built on first use and shared by all instances; maps the Record and Class levels to the
        /// mirror interface each level corresponds to.
        /// </summary>
        static IDictionary<JSONRttiSupportLevel, Type> SupportTypeMapping {
            get { return _supportTypeMappingCache ?? (_supportTypeMappingCache = new[] { JSONRttiSupportLevel.Record, JSONRttiSupportLevel.Class }.ToDictionary(sl => sl, supportLevel => supportLevel.GetMirrorInterface())); }
        }

        public bool NeedsCustomSerialization(IADTMirror mirror) {
            // True when either the Record or the Class check below is true.
            return SupportTypeMapping.Keys.Select(level => NeedsCustomSerialization(mirror, level)).Contains(true);
        }

        public bool NeedsCustomClassSerialization(IADTMirror mirror) { return NeedsCustomSerialization(mirror, JSONRttiSupportLevel.Class); }
        public bool NeedsCustomRecordSerialization(IADTMirror adtMirror) { return NeedsCustomSerialization(adtMirror, JSONRttiSupportLevel.Record); }

        bool NeedsCustomSerialization(IADTMirror adtMirror, JSONRttiSupportLevel supportLevel) {
            var typeMirrorBased = SupportTypeMapping[supportLevel];
            // Needed when the mirror implements the interface for this level but the language's
            // support flags lack it, e.g. a class-kind mirror under a language whose flags hold
            // only Record yields true for Class.
            return typeMirrorBased.IsInstanceOfType(adtMirror) && !JSONRttiSupportLevel.HasFlag(supportLevel);
        }

        public string NativeName(IADTMirror adtMirror) { return Backend.GetNativeNameOfType(Namespace, adtMirror.Name); }

        /// <summary>
        /// Reads the alias stored on the mirror for the backend's current language.
        /// </summary>
        public IAlias CurrentAlias(IADTMirror adtMirror) { return adtMirror[Backend.CurrentLanguage()]; }
    }
}
