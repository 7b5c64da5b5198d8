using System;
using SYDENOR.Code.Extension.DynamicHelper;
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenEnum : BaseEnum
    {
        public GenEnum(string id, ITypeTuple baseType)
            : base(id, "{", "}", baseType)
        { }

        public override string Declarator
        {
            get { return "public enum"; }
        }

        protected override IGenMultiLine InternalClone()
        {
            return new GenEnum(Identifier, BaseType);
        }

        public override IGenLine DeclaratorLine(int indent, bool _ = false)
        {
            string bt;
            if (BaseType != null)
            {
                Type tBt;
                if (BaseType.TryToDotNetType(out tBt) && tBt.IsPrimitive)
                {
                    string integralCSType, castPrefix;
                    if (tBt.TryToIntegralType(out integralCSType, out castPrefix))
                    {
                        bt = string.Format(": {0}", integralCSType);
                    }
                    else
                    {
                        throw new Exception(tBt + " not supported for enum basetype!");
                    }
                }
                else
                {
                    throw new Exception(BaseType + " is not a integral type!");
                }
            }
            else
            {
                bt = "";
            }
            return new BaseLine(indent, string.Format("{0} {1} {2}", Declarator, Identifier, bt), "{");
        }
    }
}
