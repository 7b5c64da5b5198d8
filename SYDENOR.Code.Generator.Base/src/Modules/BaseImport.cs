/*
 * Base for one import line. Its content is the prefix plus the imported name, while Identifier
 * keeps the bare name, and that bare name drives equality, hashing and cloning.
 */
using System;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Modules {
    public abstract class BaseImport : BaseLine, IGenImport {
        protected BaseImport(int indent, string prefix, string import, string eol) : base(indent, prefix + import, eol) {
            Identifier = import;
        }

        public override bool IsContentProtected() { return true; }

        public object Clone() {
            // Cloning goes through the subclass's InternalClone, passing the current indent and
            // the bare name.
            return InternalClone(Indent, Identifier);
        }

        public sealed override string Identifier { get; set; }

        public bool Equals(IGenImport other) {
            return other.Identifier == Identifier;
        }

        public override bool Equals(object obj) {
            // Defers to the other object's IGenImport equality, which compares identifiers.
            return obj is IGenImport && ((IGenImport) obj).Equals(this);
        }

        public bool Equals(BaseImport other) {
            return !ReferenceEquals(null, other) && (ReferenceEquals(this, other) || Equals(other.Identifier, Identifier));
        }

        public override int GetHashCode() {
            // The hash follows Identifier, matching equality, so the HashSet in BaseImportList
            // drops duplicate imports.
            return Identifier == null ? 0 : Identifier.GetHashCode();
        }
        protected abstract IGenImport InternalClone(int indent, string import);
    }
}
