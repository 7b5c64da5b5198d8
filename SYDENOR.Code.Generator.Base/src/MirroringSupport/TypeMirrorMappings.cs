using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.StringHelper;
using Trim = SYDENOR.Code.Extension.StringHelper.Trim;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    /// <summary>
    /// Maps the type mirrors (e.g., int32) to concrete mirror instances and native and .Net types.
    /// </summary>
    public class TypeMirrorMappings
    {
        /// <summary>
        /// Lower case with a trailing dot, because names are lower-cased before the prefix is
        /// trimmed.
        /// </summary>
        private const string SystemNamespace = "system.";

        /// <summary>
        /// Strips off the <see cref="SystemNamespace"/> from the passed name and returns the result in lower case.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>name in lower case without the system namespace</returns>
        public static string TrimSystemNamespace(string name)
        {
            // For example, "System.Int32" and "int32" both give "int32". A null name throws.
            return Trim.TrimStart(name.ToLowerInvariant(), SystemNamespace);
        }

        /// <summary>
        /// Gets or sets the map between the name and the type tuple.
        /// </summary>
        /// <value>The name to mirror map.</value>
        private IDictionary<string, ITypeTuple> LocalToMirror { get; set; }

        /// <summary>
        /// Gets or sets the map between the .Net type and the mirrored type.
        /// </summary>
        /// <value>The .Net type to mirror map.</value>
        private IDictionary<Type, IGenTypeMirror> DotNetToMirror { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TypeMirrorMappings"/> class.
        /// </summary>
        public TypeMirrorMappings()
        {
            LocalToMirror = new Dictionary<string, ITypeTuple>();
            DotNetToMirror = new Dictionary<Type, IGenTypeMirror>();
        }

        /// <summary>
        /// Adds the static field of the passed type to the type mirror map.
        /// </summary>
        /// <param name="class">The <see cref="Type"/> to search 'static Field's in.</param>
        /// <remarks>
        /// Subsequently added tuples with keys already present in the mappings will override those present before.
        /// </remarks>
        public void AddFieldsToTypeMirrorMap(Type @class)
        {
            // Only public static fields declared on this type are found. Inherited static fields
            // need FlattenHierarchy, and properties are skipped.
            var staticValues =
                @class.GetMembers(BindingFlags.Public | BindingFlags.Static)
                    .Where(m => m.MemberType == MemberTypes.Field);

            foreach (var staticValue in staticValues)
            {
                var name = TrimSystemNamespace(staticValue.Name);
                // The field name must match a System type name, ignoring case. Non-matching fields
                // are skipped, because throwOnError is false. Without an assembly-qualified name,
                // Type.GetType searches only the calling assembly and the core library.
                var dotNetType = Type.GetType(SystemNamespace + name, false, true);

                if (dotNetType != null)
                {
                    var fieldValue = ((FieldInfo) staticValue).GetValue(null);
                    IGenTypeMirror mirror;

                    // The field value must be either a mirror, which is then paired with the
                    // resolved type, or an ITypeTuple; any other value fails the cast.
                    var typeTuple = fieldValue.IsAs(out mirror) ? new TypeTuple(dotNetType, mirror) : (ITypeTuple) fieldValue;
                    AddToMirror(typeTuple);
                }
            }
        }

        /// <summary>
        /// Adds tuples consisting of the specified <see cref="Type"/> and <see cref="IGenTypeMirror"/> to the mappings.
        /// </summary>
        /// <param name="dotNetType">The .Net type.</param>
        /// <param name="iGenTypeMirror">The mirror of the type.</param>
        public void AddToMirror(Type dotNetType, IGenTypeMirror iGenTypeMirror)
        {
            AddToMirror(new TypeTuple(dotNetType, iGenTypeMirror));
        }

        /// <summary>
        /// Adds a type tuple to the mappings.
        /// </summary>
        /// <remarks>
        /// Subsequently added tuples with keys already present in the mappings will override those present before.
        /// </remarks>
        /// <param name="typeTuple">The type tuple to add.</param>
        public void AddToMirror(ITypeTuple typeTuple)
        {
            // Both maps are overwritten for existing keys. The .NET map keeps only the mirror, not
            // the user-defined type. A null DotNet is not a valid dictionary key.
            DotNetToMirror[typeTuple.DotNet] = typeTuple.Mirrored;
            // The key is the normalized identifier, so the name lookups below ignore case and a
            // leading "system.".
            LocalToMirror[TrimSystemNamespace(typeTuple.Mirrored.Identifier)] = typeTuple;
        }

        /// <summary>
        /// Tries to get the type tuple that mirrors the supplied local type name.
        /// </summary>
        /// <param name="typeName">Name of the local type.</param>
        /// <param name="mirrored">The type tuple found in the mirror mapping.</param>
        /// <returns>
        ///   <c>true</c>when a tuple with a type mirror with the type name is present in the mapping
        /// </returns>
        public bool TryLocalToMirror(string typeName, out ITypeTuple mirrored)
        {
            // "System.Int32", "INT32" and "int32" all hit the same entry.
            return LocalToMirror.TryGetValue(TrimSystemNamespace(typeName), out mirrored);
        }

        /// <summary>
        /// Tries to get the mirrored type for supplied .Net type.
        /// </summary>
        /// <param name="type">The .Net type to get the mirror for.</param>
        /// <param name="mirrored">The type mirror</param>
        /// <returns>
        ///   <c>true</c>when a tuple with a type mirror with the supplied .Net type is present in the mapping
        /// </returns>
        public bool TryDotNetToMirror(Type type, out IGenTypeMirror mirrored)
        {
            // Needs an exact Type match; int[] is a different key from int.
            return DotNetToMirror.TryGetValue(type, out mirrored);
        }
    }
}
