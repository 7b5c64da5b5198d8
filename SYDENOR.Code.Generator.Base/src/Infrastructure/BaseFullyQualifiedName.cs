/*
 * Stores a fully qualified type name as one string plus the index of the separator before the type
 * name. Namespace, type name and separator are all sliced from that string on demand, and equality
 * and hashing use the full string only.
 */
using System;
using System.Diagnostics;

namespace SYDENOR.Code.Generator.Base.Infrastructure {
    public abstract class BaseFullyQualifiedName : IFullyQualifiedName, IEquatable<IFullyQualifiedName> {
        private readonly string _fullyQualified;

        private readonly int _indexOfName;

        [DebuggerStepThrough]
        protected BaseFullyQualifiedName(string fullyQualified, int indexOfName) {
            if (fullyQualified == null) {
                throw new ArgumentNullException("fullyQualified");
            }
            // A non-positive index means there is no namespace part, so the name is rejected.
            if (indexOfName <= 0) {
                throw new ArgumentException("The type is not fully qualified!", "fullyQualified");
            }
            // A separator at the last character would leave an empty type name, as in "A.B." with
            // index 3.
            if (indexOfName + 1 == fullyQualified.Length) {
                throw new ArgumentException("Only received namespace but no concrete type!", "fullyQualified");
            }

            _indexOfName = indexOfName;
            _fullyQualified = fullyQualified;
        }

        [DebuggerStepThrough]
        protected BaseFullyQualifiedName(IFullyQualifiedName copy, char seperator) {
            // Re-renders another name with a new separator; "System.IO.File" copied with ':'
            // becomes "System:IO:File".
            _fullyQualified = copy.FullyQualified.Replace(copy.NamespaceSeperator, seperator);
            // The separator sits just before the type name, so the index is 14 - 4 - 1 = 9 for
            // "System:IO:File".
            _indexOfName = _fullyQualified.Length - copy.TypeName.Length - 1;
        }

        public string Namespace {
            get { return _fullyQualified.Substring(0, _indexOfName); }
        }

        public string TypeName {
            get { return _fullyQualified.Substring(_indexOfName + 1); }
        }

        public string FullyQualified {
            get { return _fullyQualified; }
        }

        public char NamespaceSeperator {
            get { return _fullyQualified[_indexOfName]; }
        }

        /// <summary>
        /// The comparison is ordinal on the full string, so names that differ only in their
        /// separator are unequal.
        /// </summary>
        public bool Equals(IFullyQualifiedName other) {
            return FullyQualified == other.FullyQualified;
        }

        public override bool Equals(object obj) {
            return obj is IFullyQualifiedName && Equals((IFullyQualifiedName) obj);
        }

        public override int GetHashCode() {
            return _fullyQualified.GetHashCode();
        }

        public override string ToString() {
            return FullyQualified;
        }
    }
}
