/*
 * Holds what all type mirrors share: a name in a declared language, nullability, the alias it came
 * from and a list of array dimensions whose count decides IsArrayType. Subclasses supply their own
 * copy through InternalClone and the .NET mapping through TryToDotNetType; Clone and ToTypeTuple
 * build on these. The static helpers wrap an element type in one .NET array level per dimension of
 * a mirror and build the resulting tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.TypeHelper;
using SYDENOR.Code.Generator.Base.Infrastructure;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    /// <summary>
    /// Base of the language specific type mirrors: a type name declared in one language, with its array dimensions.
    /// </summary>
    public abstract class BaseTypeMirror : IGenTypeMirror
    {
        protected BaseTypeMirror(string id, Language language, bool primitive = false, bool nullable = false)
        {
            Identifier = id;
            DeclaredLanguage = language;
            IsPrimitive = primitive;
            IsNullable = nullable;
            // Starts with no dimensions, so a new mirror is not an array type until dimensions are
            // added.
            Dimensions = new List<Dimension>();
        }

        public string Identifier { get; set; }

        public bool IsPrimitive { get; private set; }

        public bool IsArrayType
        {
            get { return Dimensions.Count > 0; }
        }

        public bool IsNullable { get; set; }

        public Language DeclaredLanguage { get; private set; }

        public List<Dimension> Dimensions { get; private set; }

        public NameTypePair FromAlias { get; set; }

        protected abstract IGenTypeMirror InternalClone();

        public abstract bool TryToDotNetType(out Type dotNetType);

        public ITypeTuple ToTypeTuple(IUserDefinedType userDefinedType = null)
        {
            Type dotNet;
            // On success the .NET type gets one array level per dimension of this mirror; on
            // failure the tuple takes whatever the failed call left in dotNet.
            if (TryToDotNetType(out dotNet))
            {
                dotNet = TryGetArrayType(this, dotNet).DotNet;
            }
            return new TypeTuple(dotNet, this, userDefinedType);
        }

        public string ToNativeDecl(Language language, bool stripNamespace = false, bool specificArrayDimensions = false, IAlias typeNameAlias = null)
        {
            return language.GetNativeString(this, stripNamespace, specificArrayDimensions, typeNameAlias);
        }

        public object Clone()
        {
            // InternalClone copies what is specific to the subclass; the settings shared by all
            // mirrors are copied onto it afterwards.
            var clone = InternalClone();
            clone.IsNullable = IsNullable;
            clone.FromAlias = FromAlias;
            // Cleared first so the clone ends with exactly this mirror's dimensions, in the same
            // order, whatever InternalClone put there.
            clone.Dimensions.Clear();
            clone.Dimensions.AddRange(Dimensions);
            return clone;
        }

        /// <summary>
        /// Gives the tuple of the .NET array type for the dimensions of the tuple's mirror (the mirror and user defined type are kept).
        /// </summary>
        protected static ITypeTuple TryGetArrayType(ITypeTuple elementType)
        {
            var arrayType = TryGetArrayType(elementType.Mirrored, elementType.DotNet);
            return new TypeTuple(arrayType.DotNet, elementType.Mirrored, elementType.UserDefined);
        }

        /// <summary>
        /// Gives the tuple of the .NET array type with one array level per dimension of <paramref name="mirror"/>.
        /// </summary>
        protected static ITypeTuple TryGetArrayType(IGenTypeMirror mirror, Type elementType)
        {
            // Only the number of dimensions matters: a deep element type T with two dimensions
            // becomes T[][]; a null element type stays null.
            var type = elementType == null ? null : elementType.GetDeepElementType();
            if (type != null)
            {
                type = mirror.Dimensions.Aggregate(type, (current, _) => current.MakeArrayType());
            }
            return new TypeTuple(type, mirror);
        }

        /// <summary>
        /// Reverses the order of the dimensions of the tuple's mirror.
        /// </summary>
        protected static ITypeTuple ReverseArrayDimensions(ITypeTuple tuple)
        {
            if (tuple != null && tuple.Mirrored != null)
            {
                // Reverses in place: the mirror itself changes, and the same tuple is returned.
                tuple.Mirrored.Dimensions.Reverse();
            }
            return tuple;
        }

        public bool Equals(IGenTypeMirror other)
        {
            // IsPrimitive and FromAlias take no part in equality; dimensions must match in the
            // same order.
            return other != null
                   && Identifier == other.Identifier
                   && DeclaredLanguage == other.DeclaredLanguage
                   && IsNullable == other.IsNullable
                   && Dimensions.SequenceEqual(other.Dimensions);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IGenTypeMirror);
        }

        public override int GetHashCode()
        {
            // Built only from values that Equals also compares, so equal mirrors get equal hashes.
            return (Identifier == null ? 0 : Identifier.GetHashCode()) ^ DeclaredLanguage.GetHashCode() ^ Dimensions.Count;
        }

        public override string ToString()
        {
            return ToNativeDecl(DeclaredLanguage);
        }
    }
}
