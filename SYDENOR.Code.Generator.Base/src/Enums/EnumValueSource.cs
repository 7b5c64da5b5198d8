/*
 * Immutable name and value pair for one enum member, exposing the tuple items as Identifier and
 * Value.
 */
using System;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Enums {
    public class EnumValueSource : Tuple<string, long?>, IIdentifiable {
        public EnumValueSource(string identifier, long? value) : base(identifier, value) {}

        public string Identifier {
            get { return Item1; }
            // Renaming throws, because the underlying tuple cannot change.
            set { throw new NotSupportedException(); }
        }

        public long? Value {
            get { return Item2; }
        }
    }
}
