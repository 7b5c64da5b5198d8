/*
 * Mirror describing an enum as a list of name and optional value pairs, which it can write out as
 * a declaration and copy into a clone.
 */
using System;
using System.IO;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Enums {
    public class EnumMirror : BaseMirror<EnumValueSource>, IEnumMirror {
        public EnumMirror(string name) : base(name) {}

        public override void WriteDeclaration(TextWriter writer, int depth = 1) {
            // Each member becomes a line such as "- Red: 2", or just "- Red" when it has no value.
            WriteDeclaration(writer, field => string.Format("- {0}{1}", field.Item1, field.Item2.HasValue ? ": " + field.Item2.Value : string.Empty), depth);
        }

        protected override IUserDefinedType CreateCopyInstance() {
            return new EnumMirror(Name);
        }

        protected override void CopyMembers(IUserDefinedType clone) {
            IEnumMirror copy;
            // Copies the member references into the clone; a clone that cannot be cast to
            // IEnumMirror raises ArgumentOutOfRangeException.
            if (!clone.IsAs(out copy)) {
                throw new ArgumentOutOfRangeException("clone", clone, "Cannot cast to " + typeof(IEnumMirror));
            }
            foreach (var member in Members) {
                copy.Members.Add(member);
            }
        }
    }
}
