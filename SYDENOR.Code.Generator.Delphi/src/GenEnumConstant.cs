/*
 * Renders one Delphi enumeration member, prefixed with the name of its owning enum. Members are
 * separated by commas, and the last member has none.
 */
using System;
using System.Linq;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Extension.ObjectHelper;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenEnumConstant : BaseEnumConstant
    {
        public GenEnumConstant(int indent, string id)
            : base(indent, id, ",", null)
        { }

        public override IGenEnumConstant DeepCloneOp()
        {
            return new GenEnumConstant(this.Indent, this.Identifier);
        }

        protected override string ConstructString()
        {
            // Content is rebuilt from the parent just before the base builds the string, so the
            // prefix and separator follow the current parent and member order.
            this.Content = this.ValueToString();
            return base.ConstructString();
        }
        string ValueToString()
        {
            if(this.Parent == null)
                throw new ArgumentNullException("Parent", "This enum constant is not part of an enum!");
            this.EOL = this.Parent.Members.Last() == this? "" : ",";
            // For enum Color, member Red and constant 2 this gives "Color_Red = 2"; without a
            // constant it gives "Color_Red".
            return this.Parent.Identifier + "_" + this.Identifier + (this.Constant.HasValue ? " = " + this.Constant.Value.ToString() : "") ;
        }
    }
}
