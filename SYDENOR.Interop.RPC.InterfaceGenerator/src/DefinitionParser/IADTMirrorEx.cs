using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SYDENOR.Code.Extension;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport.Builder;
using SYDENOR.Data.Yaml;
using SYDENOR.Interop.RPC.InterfaceGenerator.Mirror;
using SYDENOR.Interop.RPC.Shared;

#pragma warning disable 1591
namespace SYDENOR.Interop.RPC.InterfaceGenerator.DefinitionParser
{
    // ReSharper disable once InconsistentNaming
    internal static class IADTMirrorEx
    {
        /// <summary>Fills the members (fields and aliases) of a record/class mirror from its definition entry.</summary>
        public static TADTMirror Fill<TADTMirror>(this TADTMirror @this, IMappingEntry definition)
            where TADTMirror : IADTMirror
        {
            // The value must be a mapping or a sequence; a scalar or a null value throws.
            var fields = definition.Value as IMapping;
            var fieldList = definition.Value as ISequence;
            if (fields == null && fieldList == null)
                throw new YamlException(string.Format("the definition of {0} holds no fields", definition.KeyText()));

            // fields are written either as one mapping or as a list of single-entry mappings
            var mappings = fields != null ? new[] { fields } : fieldList.OfType<IMapping>();
            // List items that are not mappings are skipped without error.
            foreach (var mapping in mappings)
                foreach (var fieldDef in GetFieldDefinitions<TADTMirror>(mapping))
                    @this.AnalyzeFieldDefinition(fieldDef);

            // The count includes members added before this call.
            ProgramState.Logger.Log(@this, "filled {0} with {1} members", @this, @this.Members.Count);
            return @this;
        }

        private static void AnalyzeFieldDefinition(this IADTMirror @this, IMappingEntry fieldDef)
        {
            // Keys must be scalars. A mapping value becomes an alias named like the member, and a
            // scalar value becomes a plain member.
            if (!(fieldDef.Key is IScalar))
                throw new ArgumentException(string.Format("the types of field pair {0}", fieldDef.GetType()),
                    "fieldDef");

            // Values that are neither mappings nor scalars, such as sequences, add nothing.
            var mappingValue = fieldDef.Value as IMapping;

            if (mappingValue != null)
            {
                // we found a anonymous typed struct member
                // => we create alias typedef and add this member to the current user defined type

                // typed anonymous define a type alias which is named like the member.
                Mirror.Shared.ParseAlias(@this, fieldDef, true);
            }

            // it's an scalar type => add it to the current user defined type
            else if (fieldDef.Value is IScalar)
                @this.Members.Add(new NameTypePair(fieldDef.KeyText(), fieldDef.ValueText()));
        }

        /// <summary>
        /// Each entry of the mapping is one field definition; the type parameter does not affect
        /// the result.
        /// </summary>
        private static IEnumerable<IMappingEntry> GetFieldDefinitions<TADTType>(IMapping field)
            where TADTType : IADTMirror
        {
            return field;
        }
    }
}
