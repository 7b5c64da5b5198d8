using System;
using SYDENOR.Code.Extension.ComputerLanguages;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Extension.TypeHelper;
using System.Linq;

namespace SYDENOR.Code.Generator.Base.MirroringSupport
{
    /// <summary>
    /// Represents a "cross domain tuple" of the .Net type, a mirrored type and a matching BLL type.
    /// </summary>
    public class TypeTuple : ITypeTuple, IIdentifiable, INativeDeclarable, ICloneable, IEquatable<ITypeTuple>
    {
        #region Ctor

        public TypeTuple(Type type, IGenTypeMirror mirrored, IUserDefinedType userDefinedType = null)
        {
            // Every instance, copies included, gets a new ObjectID. Equals and GetHashCode ignore
            // it.
            ObjectID = Guid.NewGuid();
            DotNet = type;
            Mirrored = mirrored;
            UserDefined = userDefinedType;
        }

        #endregion

        /// <summary>
        /// The system type resolved from the type mirror.
        /// </summary>
        /// <value>The .Net type.</value>
        public Type DotNet { get; private set; }

        /// <summary>
        /// Gets the type mirror.
        /// </summary>
        /// <value>The type mirror.</value>
        public IGenTypeMirror Mirrored { get; private set; }

        /// <summary>
        /// Gets the user defined type.
        /// </summary>
        /// <value>The user defined type.</value>
        public IUserDefinedType UserDefined { get; private set; }

        ///<summary>
        ///Returns an element type of a tuple (Array or Collection).
        ///</summary>
        public ITypeTuple DeepElementType
        {
            get
            {
                // Works on a copy so this tuple's DotNet stays as it is. Clearing the dimensions
                // leaves this tuple's mirror untouched only if the copy holds its own mirror,
                // which Clone asks for through CopyIfNotNull.
                var copy = ICloneableEx.Copy(this);
                copy.DotNet = copy.DotNet != null ? copy.DotNet.GetDeepElementType() : null;
                if (copy.Mirrored != null)
                {
                    copy.Mirrored.Dimensions.Clear();
                }
                return copy;
            }
        }

        /// <summary>
        /// Tries to convert <see cref="Mirrored"/> to a .NET Type or gets <see cref="DotNet"/>.
        /// </summary>
        /// <param name="dotNetType">The resolved .NET type, or <c>null</c> when none could be resolved.</param>
        public bool TryToDotNetType(out Type dotNetType)
        {
            // DotNet is returned as stored, with no array levels added from the mirror's
            // dimensions.
            if (DotNet != null)
            {
                dotNetType = DotNet;
                return true;
            }
            if (Mirrored != null)
            {
                return Mirrored.TryToDotNetType(out dotNetType);
            }
            dotNetType = null;
            return false;
        }

        /// <summary>
        /// Gets the computer language type by name.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <param name="stripNamespace">if set to <c>true</c> [strip namespace].</param>
        /// <param name="specificArrayDimensions">if set to <c>true</c> [specific array dimensions].</param>
        /// <param name="typeNameAlias">Alias to override the type name with</param>
        public string ToNativeDecl(Language language,
            bool stripNamespace = false,
            bool specificArrayDimensions = false,
            IAlias typeNameAlias = null)
        {
            // When UserDefined is set, its alias for the language replaces typeNameAlias, even if
            // that alias is null.
            var alias = UserDefined != null ? UserDefined[language] : typeNameAlias;
            if (Mirrored != null)
            {
                return Mirrored.ToNativeDecl(language, stripNamespace, specificArrayDimensions, alias);
            }
            // even when the user defined type is well defined and not empty,
            // use the systems type mirror to spread the range of native names
            // to all languages. User defined types are still resolved
            if (alias != null && alias.Name != null)
            {
                return alias.Name;
            }
            if (DotNet != null)
            {
                return DotNet.FullName;
            }
            // Reached only when there is no mirror, no named alias and no .NET type.
            throw new ArgumentException("Cannot resolve declaration, no information in tuple", "language");
        }

        public string GetFullQualifiedName()
        {
            if (DotNet == null && Mirrored == null)
            {
                return null;
            }
            // Prefers DotNet here, while ToString prefers the mirror.
            return DotNet != null ? DotNet.FullName : Mirrored.Identifier;
        }

        /// <summary>
        /// Returns a hash code for use in hash-based collections.
        /// </summary>
        /// <returns>An integer representing the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Built from the same three parts that Equals compares, so equal tuples hash alike.
            var hash = 17;
            hash = hash * 31 + (DotNet != null ? DotNet.GetHashCode() : 0);
            hash = hash * 31 + (Mirrored != null ? Mirrored.GetHashCode() : 0);
            hash = hash * 31 + (UserDefined != null ? UserDefined.GetHashCode() : 0);
            return hash;
        }

        /// <summary>
        /// Compares for equality by calling <c>Equals(ITypeTuple)</c>.
        /// </summary>
        /// <param name="obj">The obj to compare this instance with.</param>
        public override bool Equals(object obj)
        {
            ITypeTuple tuple;
            if (obj.IsAs(out tuple))
            {
                return Equals(tuple);
            }
            return false;
        }

        /// <summary>
        /// Compares for equality by comparing the elements of the tuple.
        /// </summary>
        /// <param name="other">The tuple to compare this instance with.</param>
        /// <returns><c>true</c>when every element is identical</returns>
        public bool Equals(ITypeTuple other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            // Each part must be null on both sides or equal. DotNet uses Type equality, while the
            // mirror and user-defined type use their own Equals.
            if (DotNet != null)
            {
                if (DotNet != other.DotNet)
                {
                    return false;
                }
            }
            else if (other.DotNet != null)
            {
                return false;
            }

            if (Mirrored != null)
            {
                if (!Mirrored.Equals(other.Mirrored))
                {
                    return false;
                }
            }
            else if (other.Mirrored != null)
            {
                return false;
            }

            if (UserDefined != null)
            {
                if (!UserDefined.Equals(other.UserDefined))
                {
                    return false;
                }
            }
            else if (other.UserDefined != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            // do not prefer dot net as mirrored is most speccific
            return Mirrored == null ? GetFullQualifiedName() : Mirrored.ToString();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public object Clone()
        {
            // DotNet is shared, the other two parts are copied, and the clone gets a new ObjectID.
            return new TypeTuple(DotNet, Mirrored.CopyIfNotNull(), UserDefined.CopyIfNotNull());
        }

        #region IIdentifiable

        public Guid ObjectID { get; private set; }

        public string Identifier
        {
            get { return Mirrored == null ? null : Mirrored.Identifier; }
            // Tuples are read-only through IIdentifiable; callers must not set Identifier.
            set { throw new NotSupportedException("readonly"); }
        }

        #endregion
    }
}
