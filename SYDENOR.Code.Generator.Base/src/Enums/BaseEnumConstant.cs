/*
 * Base for one enum constant line: its identifier, an optional numeric value that BaseEnum.Add
 * fills in when it is left null, and a link back to the owning enum.
 */
using SYDENOR.Code.Extension.ObjectHelper;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Base.Enums {
    public abstract class BaseEnumConstant : BaseLine, IGenEnumConstant {
        protected BaseEnumConstant(int indent, string id, string seperator, long? constant = null) : base(indent, id, seperator) {
            Constant = constant;
            Identifier = id;
        }

        public sealed override string Identifier { get; set; }

        public long? Constant { get; set; }

        public IGenEnum Parent { get; set; }
        public abstract IGenEnumConstant DeepCloneOp();
    }
}
