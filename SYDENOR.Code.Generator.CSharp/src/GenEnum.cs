/*
 * Emits a C# enum header, optionally with an underlying type. A base type is accepted only if it
 * maps to a primitive .NET type with an integral C# name; anything else throws while the header
 * line is built.
 */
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
            string baseTypeDecl;
            if (BaseType != null)
            {
                Type dotNetBaseType;
                // Two failure paths: a base type that is not a .NET primitive throws "is not a
                // integral type", and a primitive without an integral C# name, such as a floating
                // type, throws "not supported".
                if (BaseType.TryToDotNetType(out dotNetBaseType) && dotNetBaseType.IsPrimitive)
                {
                    string integralCSType, suffix;
                    if (dotNetBaseType.TryToIntegralType(out integralCSType, out suffix))
                    {
                        baseTypeDecl = string.Format(": {0}", integralCSType);
                    }
                    else
                    {
                        throw new Exception(dotNetBaseType + " not supported for enum basetype!");
                    }
                }
                else
                {
                    throw new Exception(BaseType + " is not a integral type!");
                }
            }
            else
            {
                baseTypeDecl = "";
            }
            // The result is "public enum Name : <integral>" followed by the "{" line; without a
            // base type the third slot stays empty, leaving a trailing space after the name.
            return new BaseLine(indent, string.Format("{0} {1} {2}", Declarator, Identifier, baseTypeDecl), "{");
        }
    }
}
