/*
 * C# interface declaration built on BaseADT, with attributes, an optional public modifier and the
 * "interface" keyword, plus an implicit conversion from a name string.
 */
using System;
using SYDENOR.Code.Extension.CollectionsHelper;
using SYDENOR.Code.Extension.StringHelper;
using SYDENOR.Code.Generator.Base.ADT;
using SYDENOR.Code.Generator.Base.Classes;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.Methods;
using SYDENOR.Code.Generator.Base.Members;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.CSharp
{
    public class GenIface : BaseADT, IGenIface
    {
        public GenIface(string id, bool publ = true, params ITypeTuple[] baseTypes)
            : base(id, "{", "}", publ ? GenMemberMode.Public : default(GenMemberMode), null, null, baseTypes)
        { }

        public override string Declarator
        {
            get
            {
                // Attributes are placed directly before the mode text, and "interface" is always
                // last.
                return GenAttributeHelper.ToCSDecl(Attributes)
                       + GenMemberModeHelpers.ToCSDecl(MemberMode, null)
                             .AddSpaceIfNotEmpty()
                       + "interface";
            }
        }

        protected override IGenMultiLine InternalClone()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Lets a plain string stand in for an interface: the conversion creates a public interface
        /// with no base types.
        /// </summary>
        public static implicit operator GenIface(string id)
        {
            return new GenIface(id);
        }
    }
}
