/*
 * Classifies a mirrored type tuple for serialization into a target language, Delphi unless another
 * is passed. The result is a SerializableKind, the mirrored array dimensions and the JSON value
 * type they imply. The constructor fills Kind, then Dimensions, then JsonType, and that order
 * matters because JsonType is derived from both and HasImplicitDimension reads Kind. User-defined
 * types are classified by which mirror interface they implement. All other types go through their
 * .NET type: char and byte arrays get their own kinds, and other arrays are classified by element
 * type.
 */
using System;
using System.Linq;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.TypeHelper;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.Records;
using SYDENOR.Code.Generator.Base.Infrastructure;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Interop.RPC.InterfaceGenerator.Backend.Delphi
{
    public class SerializableType
    {
        public readonly SerializableKind Kind;
        public readonly Dimension[] Dimensions;
        public readonly Language Language;
        public readonly JsonType JsonType;

        /// <summary>
        /// Succeeds only when the type has an entry for the current Language, that entry has an
        /// Extension map, and the map holds a "_parent" key; the comparison with true turns a null
        /// anywhere in that chain into false.
        /// </summary>
        bool TryGetParent(IUserDefinedType userDefinedType, out string parent)
        {
            parent = null;
            return userDefinedType[Language]?.Extension?.TryGetValue("_parent", out parent) == true;
        }

        public SerializableType(ITypeTuple typeTuple, Language language = Language.Delphi)
        {
            Language = language;
            Kind = DetermineSerializationKind(typeTuple);
            Dimensions = DetermineDimensions(typeTuple);
            // An implicit dimension is not counted toward the JSON shape: a kind flagged
            // OneImplicitDimension with two listed dimensions passes 1, so it is mapped by its
            // element kind rather than to Array.
            JsonType = DetermineJsonType(Kind, Dimensions.Length - (HasImplicitDimension() ? 1 : 0));
        }

        /// <summary>
        /// Order decides the result: any count above one gives Array whatever the kind, then the
        /// family flags are tested floating point, integer, string, user-defined, so a kind
        /// carrying several of them takes the first match; only kinds matching none of the flags
        /// reach the exact cases below.
        /// </summary>
        internal static JsonType DetermineJsonType(SerializableKind kind,int dimensions)
        {
            if (dimensions > 1)
                return JsonType.Array;
            if (kind.HasFlag(SerializableKind.FloatingPointBased))
                return JsonType.Double;
            if (kind.HasFlag(SerializableKind.IntegerBased))
                return JsonType.Int;
            if (kind.HasFlag(SerializableKind.StringBased))
                return JsonType.String;
            if (kind.HasFlag(SerializableKind.UserDefined))
                return JsonType.Object;
            switch (kind)
            {
                case SerializableKind.Unknown:
                    return JsonType.Null;
                case SerializableKind.DateTime:
                    return JsonType.String;
                case SerializableKind.Currency:
                    return JsonType.Currency;
                case SerializableKind.Boolean:
                    return JsonType.Boolean;
            }
            // Any kind left unmatched is rejected, with the enum problem attached as the inner
            // exception.
            throw new ArgumentException(kind + " cannot be recognized!", "kind", new System.ComponentModel.InvalidEnumArgumentException("kind",(int)kind,typeof(SerializableKind)));
        }

        static Dimension[] DetermineDimensions(ITypeTuple typeTuple)
        {
            // Copied into an array so the dimension count is fixed when the constructor computes
            // JsonType from it.
            return typeTuple.Mirrored.Dimensions.ToArray();
        }

        public bool HasImplicitDimension()
        {
            return Kind.HasFlag(SerializableKind.OneImplicitDimension);
        }

        SerializableKind DetermineSerializationKind(ITypeTuple typeTuple)
        {
            string parent;
            if (typeTuple.UserDefined != null)
            {
                if (typeTuple.UserDefined is IEnumMirror)
                    return SerializableKind.Enum;
                if (typeTuple.UserDefined is IClassMirror)
                    return SerializableKind.PersistentClass;
                // A record counts as inner when its language entry names a parent, the same
                // "_parent" key the ADT generator checks before skipping packer creation; a
                // user-defined type that is none of the three mirrors throws below instead of
                // becoming Unknown.
                if (typeTuple.UserDefined is IRecordMirror)
                    return (!TryGetParent(typeTuple.UserDefined, out parent) ? SerializableKind.Record : SerializableKind.InnerRecord);
                throw new ArgumentException(typeTuple.UserDefined + " is not known", "typeTuple");
            }
            Type dotNetType;
            // For arrays the kind describes only the element type, while rank comes from
            // Dimensions; char and byte elements are checked first so they become Chars and Bytes
            // instead of per-element Char or Byte.
            if (typeTuple.TryToDotNetType(out dotNetType) && dotNetType != null && dotNetType.IsArray)
            {
                var type = dotNetType.GetDeepElementType();
                if (type == typeof(char))
                    return SerializableKind.Chars;
                if (type == typeof(byte))
                    return SerializableKind.Bytes;
                return AnalyzeSingleDimensionType(type);
            }
            else
                return AnalyzeSingleDimensionType(dotNetType);
        }

        /// <summary>
        /// Uses exact type equality only, so decimal maps to Currency and any type not listed,
        /// including null, becomes Unknown.
        /// </summary>
        static SerializableKind AnalyzeSingleDimensionType(Type dotNetType)
        {
            if (dotNetType == typeof(DateTime))
                return SerializableKind.DateTime;
            if (dotNetType == typeof(string))
                return SerializableKind.String;
            if (dotNetType == typeof(char))
                return SerializableKind.Char;
            if (dotNetType == typeof(SByte))
                return SerializableKind.Int8;
            if (dotNetType == typeof(byte))
                return SerializableKind.Byte;
            if (dotNetType == typeof(Int16))
                return SerializableKind.Int16;
            if (dotNetType == typeof(UInt16))
                return SerializableKind.UInt16;
            if (dotNetType == typeof(Int32))
                return SerializableKind.Int32;
            if (dotNetType == typeof(UInt32))
                return SerializableKind.UInt32;
            if (dotNetType == typeof(Int64))
                return SerializableKind.Int64;
            if (dotNetType == typeof(UInt64))
                return SerializableKind.UInt64;
            if (dotNetType == typeof(float))
                return SerializableKind.Single;
            if (dotNetType == typeof(double))
                return SerializableKind.Double;
            if (dotNetType == typeof(decimal))
                return SerializableKind.Currency;
            if (dotNetType == typeof(bool))
                return SerializableKind.Boolean;
            return SerializableKind.Unknown;
        }
    }
}
