/*
 * Models a Delphi class declaration. Members go to TryAddMethod before the base container, and
 * PostIdentifier supplies the text after the name: "= class", an optional "abstract" and the
 * parenthesised base list. Sections are created through the GenSection factory given to the base.
 */
using System;
using SYDENOR.Code.Generator.Base;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Extension.StringHelper;
using System.Linq;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenClass : BaseADT, IGenClass
    {
        public GenClass(string id, GenMemberMode mode, params ITypeTuple[] baseTypes)            
            : base(id, "", "end;", mode, null, (k) => new GenSection(k), baseTypes)
        {
        }

        public override IGenMultiLine Add(IGenMultiLine obj)
        {
            // TryAddMethod gets first claim on every member; when it accepts, the same object is
            // returned and base.Add is skipped.
            return !this.TryAddMethod(obj) ? base.Add(obj) : obj;
        }

        protected override string PostIdentifier
        {
            get
            {
                var classDecls = "= class" + (this.IsAbstract() ? " abstract" : "");

                // Null bases are skipped and the rest joined with ", ", so two bases give "A, B"
                // before wrapping.
                string baseTypes =
                    this.BaseTypes.Where<ITypeTuple>(baseType => baseType != null).Aggregate("",
                        (current, baseType) =>
                            current + (current != "" ? ", " : "") + baseType.ToDelphiDecl());

                // With no non-null bases nothing is appended, leaving just "= class" or "= class
                // abstract".
                classDecls += baseTypes != ""
                    ? TextHelpers.Quote(baseTypes, "(", ")", true)
                    : "";

                return classDecls;
            }
        }

        public override string Declarator
        {
            get
            {
                // Empty because the class keyword comes from PostIdentifier, after the name.
                return "";
            }
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }
    }
}
