/*
 * Part of the abstract data type generator: for an ADT it can emit JSON packer and unpacker
 * methods into the current namespace and a proxy class holding the ADT's properties. Serialization
 * is skipped entirely without JSON RTTI support and only logged for inner records, which are
 * marked by a "_parent" alias extension. Otherwise it is emitted at most once per record name
 * through the shared CreatedSerializers set. Proxy classes are skipped for aliased types that need
 * no custom class serialization, and array aliases are emitted before the class when the backend
 * needs them.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Exceptions;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Code.Generator.Base.Records;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser;
using SYDENOR.Interop.RPC.Shared;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.AbstractDataTypes
{
    [UsedImplicitly]
    partial class Generator : GeneratorBase
    {
        static void CreateSeralizationMethods(TransformationParameters @this, IADTMirror adtMirror, IEnumerable<IPropertyTuple> propertyTuples)
        {
            if (@this.JSONRttiSupportLevel == Code.Extension.ComputerLanguages.JSONRttiSupportLevel.NoJSONRttiSupport)
                return;
            var backend = @this.Backend;
            var ns = @this.Namespace;
            var currentAlias = @this.CurrentAlias(adtMirror);
            // Only the Property half of each tuple is needed for packer and unpacker generation.
            var properties = propertyTuples.Select(pPropTuple => pPropTuple.Property).ToList();
            string parent;
            if (currentAlias != null && currentAlias.Extension.TryGetValue("_parent", out parent))
            {
                ProgramState.Logger.Log(@this, "creating inner record wrapper {0}", adtMirror.ToJSON());
            }
            else if (@this.NeedsCustomSerialization(adtMirror))
            {
                ProgramState.Logger.Log(@this, "creating record wrapper {0}", adtMirror.ToJSON());
                // The alias name wins over the native name, so both the signature and the
                // generated methods use it.
                var adtName = (currentAlias != null ? currentAlias.Name : @this.NativeName(adtMirror));
                var hashSignature = "record:" + adtName;
                var typeTuple = backend.CreateFromNative(adtName, adtMirror);
                // The largest array rank among all properties is passed to both generated methods.
                var maxDimensions = GenPropertyHelper.MaxNumberOfArrayDimensions(properties);
                // The signature is recorded before the methods are added; a second record
                // resolving to the same name adds nothing, keeping one unpacker and packer pair
                // per name.
                if (@this.CreatedSerializers.Add(hashSignature))
                {
                    ns.Add(backend.CreateUnpackerMethod(typeTuple, maxDimensions, properties));
                    ns.Add(backend.CreatePackerMethod(typeTuple, maxDimensions, properties));
                }
            }
        }

        static void CreateProxyClass(TransformationParameters @this, IADTMirror adtMirror, IEnumerable<IPropertyTuple> propertyTuples)
        {
            // don't bother creating classes for types aliased to a base type or classes having no custom serialization regardless
            if (@this.CurrentAlias(adtMirror) != null && !@this.NeedsCustomClassSerialization(adtMirror))
                return;
            var backend = @this.Backend;
            // Materialized once because the tuples are enumerated twice, by the alias step and by
            // the loop below.
            var tuples = propertyTuples.ToList();
            // To work around Delphi's serialization baldness for arrays we need to create additional
            // declarations for arrays that are directly aliased. Otherwise method signatures are utterly 
            //broken
            if (@this.NeedsArrayAliasing)
                Serializers.CreateArrayAliases(backend, @this.Module, adtMirror, tuples.Select(tuple => tuple.Property), @this.CreatedSerializers);
            var aClass = @this.CreateAndAddClass(@this.NativeName(adtMirror));
            foreach (var tuple in tuples)
            {
                ProgramState.Logger.Log(@this, "creating wrapper: {0}", tuple.Property.Identifier);
                aClass.Add(tuple.Property);
                // Properties without a backing field declaration add only the property to the
                // class.
                if (tuple.FieldDeclaration != null)
                    aClass[GenSectionKind.protectedSection].Add(tuple.FieldDeclaration);
            }
        }

        public Generator(GeneratorImplementation generatorImplementation)
            : base(generatorImplementation)
        {
        }

        /// <summary>
        /// Leaves nameSpace untouched when ifaceName is already fully qualified; otherwise replaces
        /// it with the backend's namespace identifier built from the old value and the name.
        /// </summary>
        static void FullyQualify(IBackend @this, string ifaceName, ref string nameSpace)
        {
            if (!@this.IsFullyQualifiedIdentifier(ifaceName))
                nameSpace = @this.GetNamespaceIdentifier(nameSpace, ifaceName);
        }

        public override bool IsADTTransformation
        {
            get { return true; }
        }
    }
}
