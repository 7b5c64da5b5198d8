/*
 * C# class declaration: adds "abstract" when the type is abstract and then the "class" keyword, on
 * top of the shared GenADT declarator.
 */
using System.Collections.Generic;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenClass : GenADT, IGenClass
    {
        public GenClass(string id, GenMemberMode mode = default(GenMemberMode), params ITypeTuple[] baseTypes)
            : base(id, mode, baseTypes)
        {}

        protected override IGenMultiLine InternalClone()
        {
            // The clone carries identifier, mode, a copy of the base types and the Partial flag.
            return new CSharp.GenClass(Identifier, MemberMode, BaseTypes.Copy()) { Partial = Partial };
        }

        protected override IEnumerable<string> CostumModifiers()
        {
            yield return this.IsAbstract() ? "abstract" : "";
            yield return "class";
        }
    }
}
