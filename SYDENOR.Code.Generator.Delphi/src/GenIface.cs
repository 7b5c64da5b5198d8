/*
 * Models a Delphi interface declaration. Single lines are wrapped and sent through Add, where
 * TryAddMethod claims members before the base container does. The heading is the identifier
 * followed by PostIdentifier, and a plain string converts implicitly to a public interface with no
 * base types.
 */
using System;
using System.Linq;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;
using SYDENOR.Code.Generator.Base.Members;

namespace SYDENOR.Code.Generator.Delphi
{
    public class GenIface : BaseADT, IGenIface
    {
        /// <summary>
        /// publ maps to Public or Private mode, and unlike GenClass no section factory is passed.
        /// </summary>
        public GenIface(string id, bool publ = true, params ITypeTuple[] baseTypes)
            : base(id, "", "end;", publ ? GenMemberMode.Public : GenMemberMode.Private, null, null, baseTypes)
        {
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }

        public override void AddSingle(IGenLine obj)
        {
            // Wrapping lets single lines take the same Add path, including the TryAddMethod check.
            this.Add(new GenBaseLineWrapper(obj));
        }

        public override IGenMultiLine Add(IGenMultiLine obj)
        {
            return !this.TryAddMethod(obj) ? base.Add(obj) : obj;
        }

        protected override string PostIdentifier
        {
            get
            {
                var baseTypes = string.Join(", ", this.BaseTypes.Where(baseType => baseType != null).Select(baseType => baseType.ToDelphiDecl()));
                // Without any non-null base the interface derives from IInterface, so an empty
                // list gives " = interface(IInterface)" followed by the attributes.
                return " = interface(" + (baseTypes != "" ? baseTypes : "IInterface") + ")" + this.Attributes.ToDelphiDecl();
            }
        }

        public static implicit operator GenIface(string id)
        {
            return new GenIface(id);
        }

        public override string Declarator
        {
            get
            {
                return "";
            }
        }
    }
}
