/*
 * Declares a Delphi enumeration: the base class receives "= (" and ");" as the text around the
 * members, Declarator is empty, and clones keep only the identifier and base type passed to the
 * constructor.
 */
using SYDENOR.Code.Generator.Base.Enums;
using SYDENOR.Code.Generator.Base.GenerateSupport;
using SYDENOR.Code.Generator.Base.MirroringSupport;

namespace SYDENOR.Code.Generator.Delphi
{
	public class GenEnum:BaseEnum
	{
		public GenEnum(string id, ITypeTuple baseType) : base(id, "= (", ");", baseType)
		{}

		protected override IGenMultiLine InternalClone()
		{
			return new GenEnum(Identifier, BaseType);
		}

		public override string Declarator
		{
			get { return ""; }
		}
	}
}
