using System;  // Tuple<,>, IEquatable<>
using SYDENOR.Code.Extension.ObjectHelper;


namespace SYDENOR.Code.Generator.Base.Infrastructure
{
    /// <summary>
    /// Defines a 2-Tuple for names with types. It can be, like <see href="http://msdn.microsoft.com/en-us/library/system.tuple(v=VS.90).aspx#Y596">Tuple class</see> in .NET 4.0, using the <see cref="Item1"/> and <see cref="Item2"/> properties for unamed access or using the <see cref="Name"/> and <see cref="Type"/> for access.
    /// </summary>
    public class NameTypePair : Tuple<string, string>, IDeepCloneable<NameTypePair>, IEquatable<NameTypePair>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NameTypePair"/> class.
        /// </summary>
        /// <param name="tuple">The tuple.</param>
        public NameTypePair(Tuple<string, string> tuple) : base(tuple.Item1, tuple.Item2) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="NameTypePair"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="type">The type.</param>
        public NameTypePair(string name, string type) : base(name, type) {}



        /// <summary>
        /// Name and Type are read-only aliases for Item1 and Item2.
        /// </summary>
        public string Name { get { return Item1; } }

        public string Type { get { return Item2; } }

        #region IDeepCloneable<NameTypePair> Members

        /// <summary>
        /// The same instance is returned because both strings are immutable and the tuple items
        /// cannot be reassigned.
        /// </summary>
        public NameTypePair DeepCloneOp() { return this; }  // immutable types

        public bool IsFullyAssigned
        {
            // A pair counts as assigned only when both name and type are non-null and non-empty.
            get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(Type); }
        }

        public bool DeepCloneImmutable
        {
            get { return true; }
        }

        #endregion IDeepCloneable<NameTypePair> Members



        #region ```Object`` Members

        public override int GetHashCode()
        {
            // Tuple's hash is built from both items, which keeps it consistent with Equals by name
            // and type.
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (obj == null) { return false; }
            // Tuple's structural equality also returns true for a plain Tuple<string, string>
            // holding the same two strings.
            if(base.Equals(obj)) { return true; }

            return (obj is NameTypePair) && Equals((NameTypePair) obj);
        }
        #endregion ```Object`` Members

        #region IEquatable<NameTypePair> Members

        public bool Equals(NameTypePair other)
        {
            // The string comparison is ordinal and case-sensitive.
            return other != null && this.Name == other.Name && this.Type == other.Type;
        }

        #endregion
    }
}
