/*
 * Adds an alias to a generated module for each array type found in property return types, walking
 * every dimension level of each type. A set owned by the caller records the keys of arrays already
 * handled, so each array shape gets its alias only once across calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport.Builder;
using SYDENOR.Code.Generator.Base.Modules;
using SYDENOR.Interop.RPC.InterfaceGenerator.Backend;
using SYDENOR.Interop.RPC.Shared;

#pragma warning disable 1591

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Generators.AbstractDataTypes
{
    internal static class Serializers
    {
        public static void CreateArrayAliases([NotNull] this IBackend @this, [NotNull] IGenModule genModule,
            [NotNull] IUserDefinedType userDefinedType,
            [NotNull, ItemNotNull] IEnumerable<IGenProperty> genProperties,
            [NotNull] ISet<string> createdArraySerializers)
        {
            if (@this == null)
                throw new ArgumentNullException("this");

            // ISet.Add returns false for a key already present, so the filter both tests and
            // records; it runs lazily while the foreach below enumerates.
            var propertyFilter =
                new PropertyFilter(mirror => createdArraySerializers.Add("alias:" + mirror.GetArrayID()));

            var genArrayDefs = genProperties.Filter(propertyFilter);

            var arrayDefs =
                genArrayDefs.Select(arrayDef => arrayDef.GetNativeArrayType(userDefinedType));

            foreach (var arrayDef in arrayDefs)
            {
                @this.AddAliases(genModule, false, @this.TryGetAlias(arrayDef));
            }
        }

        private static ITypeTuple GetNativeArrayType([NotNull] this Tuple<string,IGenTypeMirror> @this,
            IUserDefinedType userDefinedType)
        {
            var name = @this.Item1;
            var mirror = @this.Item2;

            ProgramState.Logger.Log(@this, "found array of {0}[{1:d}]", name, mirror.Dimensions.Count);

            return mirror.ToTypeTuple(userDefinedType);
        }

        private static IEnumerable<Tuple<string, IGenTypeMirror>> Filter(
            [NotNull, ItemNotNull] this IEnumerable<IGenProperty> @this, [NotNull] PropertyFilter filter)
        {
            if (@this == null)
                throw new ArgumentNullException("this");

            if (filter == null)
                throw new ArgumentNullException("filter");

            // Pairs each property identifier with every type yielded by stepping through its
            // return type's dimensions, keeping only the pairs the filter accepts.
            return @this
                .SelectMany(property => property.ReturnType.Mirrored.StepThroughDimensions(),
                    (property, type) => new { property, type })
                .Where(pair => filter(pair.type))
                .Select(pair => Tuple.Create(pair.property.Identifier, pair.type));
        }

        private static string GetArrayID([NotNull] this IGenTypeMirror @this)
        {
            // All non-array types share the key invalid, so after the first one the filter rejects
            // them.
            if (!@this.IsArrayType)
                return "invalid";

            // The key is the mirror's text, a hash sign, then each dimension's text joined without
            // separator; a mirror printing as T with dimensions 2 and 5 gives T#25.
            return @this.Dimensions.Aggregate(@this + "#",
                (current, dimension) => string.Format("{0}{1}", current, dimension));
        }
    }
}
