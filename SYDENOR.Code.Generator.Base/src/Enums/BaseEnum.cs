/*
 * Base for generated enum blocks whose members are enum constants, with an optional underlying
 * base type.
 */
using System.Linq;
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Enums {
    public abstract class BaseEnum : BaseBlock<IGenEnumConstant>, IGenEnum {
        protected BaseEnum(string id, string open, string close, ITypeTuple baseType = null) : base(id, open, close) {
            BaseType = baseType;
        }

        public ITypeTuple BaseType { get; set; }

        public override IGenEnumConstant Add(IGenEnumConstant constant) {
            constant.Parent = this;
            if (!constant.Constant.HasValue) {
                // Auto-numbering gives the first constant 0 and each later one the last member's
                // value plus one; after a constant of 5, an unnumbered constant gets 6.
                constant.Constant = Members.Count() == 0 ? 0 : Members.Last().Constant + 1;
            }
            return base.Add(constant);
        }
    }
}
