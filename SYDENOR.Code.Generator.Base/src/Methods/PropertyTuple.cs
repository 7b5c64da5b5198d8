/*
 * Pairs a generated property with the field declaration that backs it.
 */
using SYDENOR.Code.Generator.Base.GenerateSupport;

namespace SYDENOR.Code.Generator.Base.Methods {
    public class PropertyTuple : IPropertyTuple {
        public PropertyTuple(IGenProperty property, IGenMultiLine fieldDeclaration) {
            Property = property;
            FieldDeclaration = fieldDeclaration;
        }

        public IGenProperty Property { get; private set; }

        public IGenMultiLine FieldDeclaration { get; private set; }

        public override string ToString() {
            // A missing property renders as "*invalid*" instead of throwing.
            return Property == null ? "*invalid*" : Property.ToString();
        }
    }
}
